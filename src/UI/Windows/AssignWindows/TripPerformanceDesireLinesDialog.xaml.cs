/*
 * Drives a modal dialog for choosing which movement classes and zone OD pairs go into a
 * trip-performance output, with Apply, OK and Cancel backed by a snapshot of the user settings.
 * Setting AssignSchemes builds MovementClassSource and takes VolumeBin from the first scheme. On
 * load the current user settings are written to a transitory temp file. Apply marks the settings
 * modified and rewrites that snapshot, while any close without a true DialogResult reloads it if
 * something was edited. DialogEdited is raised by binding updates and by the checkbox handlers; it
 * enables Apply and decides whether accept or reject has any effect. Two select-all checkboxes are
 * kept in three-state sync with their child selections.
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

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for TripPerformanceOutputDialog.xaml
    /// </summary>
    public partial class TripPerformanceOutputDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Edit flag for the dialog; it starts false as the bool default and is cleared again at
        /// the end of loading, accepting and rejecting.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(TripPerformanceOutputDialog));

        /// <summary>
        /// Only this property has a change callback, so assigning the schemes is what fills
        /// MovementClassSource and VolumeBin.
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty = DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(TripPerformanceOutputDialog),
            new UIPropertyMetadata(null, (s, e) => ((TripPerformanceOutputDialog)s).AssignSchemesPropertyChanged(e)));
        public static readonly DependencyProperty ListOfODDictsProperty = DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<OutputAssignOD, bool>>), typeof(TripPerformanceOutputDialog));
        public static readonly DependencyProperty VolumeBinProperty = DependencyProperty.Register("VolumeBin", typeof(AssignVolumeBin), typeof(TripPerformanceOutputDialog));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(TripPerformanceOutputDialog));

        public AssignVolumeBin VolumeBin
        {
            get { return (AssignVolumeBin)GetValue(VolumeBinProperty); }
            set { SetValue(VolumeBinProperty, value); }
        }
        public List<Dictionary<OutputAssignOD, bool>> ListOfODDicts
        {
            get { return (List<Dictionary<OutputAssignOD, bool>>)GetValue(ListOfODDictsProperty); }
            set { SetValue(ListOfODDictsProperty, value); }
        }
        public IEnumerable<AssignScheme> AssignSchemes
        {
            get { return (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); }
            set { SetValue(AssignSchemesProperty, value); }
        }
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }
        private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null new value does not match the type pattern and falls to the default branch,
            // leaving MovementClassSource and VolumeBin as they were.
            switch (e.NewValue)
            {
                case IEnumerable<AssignScheme> aSchemes:

                    //Update the MovementClassSource property collection
                    CreateMCSource();
                    // Only the first scheme's volume bin drives the OD pair checkboxes, even when
                    // several schemes are assigned.
                    VolumeBin = AssignSchemes.FirstOrDefault().VolumeBin;

                    break;
                default:
                    return;

            }
        }
        private void UpdateDialogTitle()
        {
            _ = (string)FindResource("dialogtextDesireLinesTitle");
        }

        public static DependencyProperty ZoneODPairsProperty = DependencyProperty.Register("ZoneODPairs", typeof(IList<OutputAssignOD>), typeof(TripPerformanceOutputDialog));
        public IList<OutputAssignOD> ZoneODPairs
        {
            get { return (IList<OutputAssignOD>)GetValue(ZoneODPairsProperty); }
            set { SetValue(ZoneODPairsProperty, value); }
        }

        public static DependencyProperty AssignTripMatrixZoneODsProperty = DependencyProperty.Register("AssignTripMatrixZoneODs", typeof(IList<AssignTripMatrixZoneOD>), typeof(TripPerformanceOutputDialog));
        public IList<AssignTripMatrixZoneOD> AssignTripMatrixZoneODs
        {
            get { return (IList<AssignTripMatrixZoneOD>)GetValue(AssignTripMatrixZoneODsProperty); }
            set { SetValue(AssignTripMatrixZoneODsProperty, value); }
        }

        public static DependencyProperty AssignTripMatrixZoneODDictProperty = DependencyProperty.Register("AssignTripMatrixZoneODDict", typeof(Dictionary<AssignTripMatrixZoneOD, bool>), typeof(TripPerformanceOutputDialog));
        public Dictionary<AssignTripMatrixZoneOD, bool> AssignTripMatrixZoneODDict
        {
            get { return (Dictionary<AssignTripMatrixZoneOD, bool>)GetValue(AssignTripMatrixZoneODDictProperty); }
            set { SetValue(AssignTripMatrixZoneODDictProperty, value); }
        }

        /// <summary>
        /// Path of the settings snapshot taken in dialog_loaded; Apply overwrites it, RejectChanges
        /// reloads from it, and dialog_Closed deletes it.
        /// </summary>
        string _tempXMLFilePath;
        public TripPerformanceOutputDialog()
        {
            InitializeComponent();
        }
        //Presume that the ObservableCollection of options_MC has not been given a value prior to this method's invokation 
        //and that CreateMCSource is invoked in response to changes in the AssignSchemes property
        private void CreateMCSource()
        {
            //Report movement classes, ordered by class
            var reportMCs = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 406)
                .OrderBy(mc => mc.MC_class);

            // Distinct movement classes across every scheme's included volume movement classes.
            var volumeMCClasses = AssignSchemes
                .SelectMany(s => s.VolumeBin.IncludedVolumeMCs)
                .Select(m => m.MCClass)
                .Distinct()
                .ToList();

            // Distinct movement classes across every scheme's network.
            var networkMCClasses = AssignSchemes
                .SelectMany(s => s.Network.IncludedMCClasses)
                .Distinct()
                .ToList();

            //Set of MC classes that are both in the volumes and in the network
            var intersect = volumeMCClasses.Intersect(networkMCClasses).ToList();

            // Class 0 is added unconditionally, so a report row with class 0 is kept even if no
            // volume or network includes it. Example: volume classes {1,2,3} and network classes
            // {2,3,4} give {2,3} plus 0.
            intersect.Add(0);

            intersect.OrderBy((int m) => m);


            //Create the MC collection to be bound to the UI
            IEnumerable<Options_StandardReportMC> CreateCorrectMCCollection(List<int> intersect)
            {
                // Output order follows reportMCs, which is sorted by MC_class, so the example
                // above with report rows for classes 0 to 5 yields rows 0, 2 and 3 in that order.
                foreach (var mc in reportMCs)
                {
                    if (!intersect.Contains(mc.MC_class))
                        continue;

                    yield return mc;
                }
            }

            // The report query is deferred and only runs here, so it reads UserSettingsManager at
            // the time the schemes are assigned.
            var CollectionToBindTo =
            Enumerable.ToList(CreateCorrectMCCollection(intersect));

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(CollectionToBindTo);
        }
        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be taken before any edit, because RejectChanges restores exactly
            // this file.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshAllZoneODPairsCheckBoxSelection();
            RefreshMovementClassesSelection();

            // Reset last so the Apply command starts disabled after the initial checkbox refresh.
            DialogEdited = false;
        }
        private void dialog_Closed(object sender, System.EventArgs e)
        {
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            // The temp file is removed on every close, after the accept or reject step has used
            // it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On failed validation DialogResult stays unset, so the dialog remains open.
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
            // Re-saving the snapshot after accepting means a later Cancel rolls back only to the
            // last applied state, not to the state at load.
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is only available while there are unapplied edits.
            e.CanExecute = DialogEdited;
        }
        private void AcceptChanges()
        {
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;

            DialogEdited = false;
        }
        private void RejectChanges()
        {
            // Nothing is reloaded when DialogEdited is false, so an unedited cancel leaves the
            // settings untouched.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }
        private bool ValidateChanges()
        {
            // At least one movement class must be selected; with an empty MovementClassSource All
            // returns true and validation fails.
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            else if (checkboxSelectAllODPairs.IsChecked == false)
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }



        /// <summary>
        /// Maps the state after a click: null stays null, false becomes true, true is left as true.
        /// Callers then treat only true as checked, so null deselects the children.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (!selectAllChkbox.IsChecked.HasValue)
                selectAllChkbox.IsChecked = null;
            else if (selectAllChkbox.IsChecked == false) //If currently unselected, set to selected
                selectAllChkbox.IsChecked = true;
        }



        //If every movement class checkbox is ticked, the parent checkbox should be as well - similarly if none is ticked, the parent checkbox should be false
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource != null)
            {
                // All on an empty collection is true, so an empty source shows the parent as
                // checked. Mixed selections give the indeterminate null state.
                if (MovementClassSource.All(o => o.IsSelected))
                    checkboxSelectAllMovementClasses.IsChecked = true;
                else if (MovementClassSource.All(o => !o.IsSelected))
                    checkboxSelectAllMovementClasses.IsChecked = false;
                else
                    checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }
        //When the parent checkbox is clicked all MC checkboxes (except the total) should be updated accordingly
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllCheckbox = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(selectAllCheckbox);
            bool checkedState = selectAllCheckbox.IsChecked == true;

            // Rows with class 0 keep their own state when the parent is toggled.
            foreach (var mc in MovementClassSource.Where(mc => mc.MC_class != 0))
                mc.IsSelected = checkedState;

            DialogEdited = true;
        }
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes the parent checkbox and does not set DialogEdited.
            RefreshMovementClassesSelection();
        }



        //If every OD pair checkbox is ticked, the parent checkbox should be as well - similarly if none is ticked, the parent checkbox should be false
        private void RefreshAllZoneODPairsCheckBoxSelection()
        {
            if (VolumeBin == null)
                return;

            int count = 0;
            // Counts the selected entries, then compares with the total; the sequence is
            // enumerated twice.
            foreach (var selection in VolumeBin.SortedODSelectionsWithAllZones)
            {
                if (selection.IsSelected)
                    count++;
            }

            // With no entries the count 0 equals the total 0, so the parent becomes checked rather
            // than unchecked. Example: 3 of 5 selected gives null.
            if (count == VolumeBin.SortedODSelectionsWithAllZones.Count())
                checkboxSelectAllODPairs.IsChecked = true;
            else if (count == 0)
                checkboxSelectAllODPairs.IsChecked = false;
            else
                checkboxSelectAllODPairs.IsChecked = null;
        }
        //When the parent checkbox is clicked all OD pair checkboxes should be updated accordingly
        private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
        {
            var selectAllCheckbox = checkboxSelectAllODPairs;

            ChangeSelectAllCheckBoxIsChecked(selectAllCheckbox);
            bool checkedState = selectAllCheckbox.IsChecked == true;

            // Without a volume bin the parent checkbox still changes, but no OD selections are
            // touched.
            if (VolumeBin != null)
            {
                foreach (var allZoneODSelection in VolumeBin.SortedODSelectionsWithAllZones)
                    allZoneODSelection.IsSelected = checkedState;
            }

            DialogEdited = true;
        }
        private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes the parent checkbox and does not set DialogEdited.
            RefreshAllZoneODPairsCheckBoxSelection();
        }

        private void lbZoneODPairs_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the single-checkbox handler, a click in the list also marks the dialog
            // edited.
            RefreshAllZoneODPairsCheckBoxSelection();
            DialogEdited = true;
        }
    }
}
