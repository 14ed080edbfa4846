/*
 * Lets the user pick which movement classes and zone OD pairs go into a trip summary output,
 * editing objects held in user settings. On load it saves the user settings to a temporary file,
 * so that closing with any result other than OK reloads them and drops the edits. Setting
 * AssignSchemes builds the movement-class list and takes the first scheme's VolumeBin, whose OD
 * selections feed the OD checkboxes. Item and select-all clicks set DialogEdited, which enables
 * Apply and decides whether accept or reject does anything. Each select-all checkbox is
 * three-state and is recomputed from its items.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class TripSummaryOutputDialog : Controls.GeneralPurposeModelDialog
    {
        //Dependency Properties

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(TripSummaryOutputDialog));

        /// <summary>
        /// Taken from the first assign scheme; while it is null, the OD pair select-all and its
        /// refresh do nothing.
        /// </summary>
        public AssignVolumeBin VolumeBin
        {
            get => (AssignVolumeBin)GetValue(VolumeBinProperty);
            set => SetValue(VolumeBinProperty, value);
        }
        public static readonly DependencyProperty VolumeBinProperty = DependencyProperty.Register("VolumeBin", typeof(AssignVolumeBin), typeof(TripSummaryOutputDialog));

        public List<Dictionary<OutputAssignOD, bool>> ListOfODDicts 
        { 
            get => (List<Dictionary<OutputAssignOD, bool>>)GetValue(ListOfODDictsProperty);
            set => SetValue(ListOfODDictsProperty, value);
        }
        public static readonly DependencyProperty ListOfODDictsProperty = DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<OutputAssignOD, bool>>), typeof(TripSummaryOutputDialog));

        public IEnumerable<AssignScheme> AssignSchemes
        {
            get => (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty);
            set => SetValue(AssignSchemesProperty, value);
        }
        public static readonly DependencyProperty AssignSchemesProperty = DependencyProperty.Register(
            "AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(TripSummaryOutputDialog),  new UIPropertyMetadata(null, (s, e) => ((TripSummaryOutputDialog)s).AssignSchemesPropertyChanged(e)));

        /// <summary>
        /// Set by binding source updates and by select-all clicks, cleared on load, accept and
        /// reject; Apply is enabled only while it is true.
        /// </summary>
        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(TripSummaryOutputDialog));

        public IList<OutputAssignOD> ZoneODPairs
        {
            get => (IList<OutputAssignOD>)GetValue(ZoneODPairsProperty);
            set => SetValue(ZoneODPairsProperty, value);
        }
        public static DependencyProperty ZoneODPairsProperty = DependencyProperty.Register("ZoneODPairs", typeof(IList<OutputAssignOD>), typeof(TripSummaryOutputDialog));

        public IList<AssignTripMatrixZoneOD> AssignTripMatrixZoneODs
        {
            get => (IList<AssignTripMatrixZoneOD>)GetValue(AssignTripMatrixZoneODsProperty);
            set => SetValue(AssignTripMatrixZoneODsProperty, value);
        }
        public static DependencyProperty AssignTripMatrixZoneODsProperty = DependencyProperty.Register("AssignTripMatrixZoneODs", typeof(IList<AssignTripMatrixZoneOD>), typeof(TripSummaryOutputDialog));
        public Dictionary<AssignTripMatrixZoneOD, bool> AssignTripMatrixZoneODDict
        {
            get => (Dictionary<AssignTripMatrixZoneOD, bool>)GetValue(AssignTripMatrixZoneODDictProperty);
            set => SetValue(AssignTripMatrixZoneODDictProperty, value);
        }
        public static DependencyProperty AssignTripMatrixZoneODDictProperty = DependencyProperty.Register("AssignTripMatrixZoneODDict", typeof(Dictionary<AssignTripMatrixZoneOD, bool>), typeof(TripSummaryOutputDialog));

        private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {

            // Only a non-null scheme sequence rebuilds the list; CreateMCSource reads the
            // AssignSchemes property, which already holds the new value when this callback runs.
            if (e.NewValue is IEnumerable<AssignScheme> schemes)
            {
                CreateMCSource();

                // With several schemes, only the first one's volume bin drives the OD pair
                // selections.
                VolumeBin = AssignSchemes.FirstOrDefault().VolumeBin;
            }
        }

        //Fields
        private string _tempXMLFilePath;

        //Constructor
        public TripSummaryOutputDialog()
        {
            InitializeComponent();
        }


        //Methods
        private void UpdateDialogTitle()
        {
            var test = (string)FindResource("dialogtextDesireLinesTitle");

        }



        /// <summary>
        /// Keeps the report-405 options whose class appears in some scheme's volume bin and in some
        /// scheme's network, plus class 0. Example: volume classes {1,2,3} and network classes
        /// {2,3,4} give {2,3}, then {2,3,0}, so options for classes 0, 2 and 3 remain. Their order
        /// comes from the report options, which are sorted by MC_class.
        /// </summary>
        private void CreateMCSource()
        { 
            // Create intersection is Options_StandardReportMC and those MCs in the Asign Scheme
            var intersect = UserSettingsManager.Options_StandardReportMCs.Where(
                                mc => mc.ReportID == 405).OrderBy(mc => mc.MC_class).ToList();

            var allVolMCs = AssignSchemes.SelectMany(s => s.VolumeBin.IncludedVolumeMCs).Select(m => m.MCClass).Distinct().ToList();
            var allODMCs = AssignSchemes.SelectMany(s => s.Network.IncludedMCClasses).Distinct().ToList();

            var intersection = allVolMCs.Intersect(allODMCs).ToList();

            // If 0 is already in the intersection this adds a duplicate, which has no effect
            // because the list is only used through Contains.
            intersection.Add(0); // voluem MC 0 is always in options (even if it's not in the list of all MCs)

            intersection.OrderBy(m => m);

            var mcSource = intersect.Where(mc => intersection.Contains(mc.MC_class)).ToList();

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcSource);

        }


        //Methods
        private void dialog_loaded(object sender, RoutedEventArgs e)
        {

            #region Manage User Settings

            //Save User Settings in a (temporary) XML file, for "Cancel" and "Apply" functionality
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // This snapshot is what RejectChanges reloads. Apply overwrites it, so a later Cancel
            // returns to the applied state and not to the state at opening.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            #endregion
            // Sets the select-all checkbox from the loaded selections; DialogEdited is reset
            // afterwards so that this setup does not count as an edit.
            RefreshMovementClassesSelection();
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // Each branch breaks, so the body runs once: a true result accepts, and false or null
            // (closed without OK or Cancel) rejects.
            do
            {
                if (DialogResult == true)
                {
                    AcceptChanges();
                    break;
                }

                if (DialogResult != true)
                {
                    RejectChanges();
                    break;

                }

            } while (DialogResult == null);
            
            // Deleted only after accept or reject, because RejectChanges may still need to read
            // the snapshot.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        //Events
        #region Dialog events

        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // On failure DialogResult stays unset, so the dialog stays open for correction.
            if (!ValidateChanges())
            {
                return;
            }
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Accepts without closing, then re-snapshots so that Cancel afterwards keeps what was
            // applied.
            AcceptChanges();
            //Save changes
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) => e.CanExecute = DialogEdited;

        /// <summary>
        /// The bound settings objects already hold the edits, so accepting only marks the settings
        /// modified and raises the change notification; it does nothing when nothing was edited.
        /// </summary>
        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();

                DialogEdited = false;
            }
        }

        /// <summary>
        /// Reloads the snapshot from load or the last Apply, but only when something was edited
        /// since then.
        /// </summary>
        private void RejectChanges()
        {
            if (DialogEdited)
            {
                //Load previous data
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Any binding source update that reaches the dialog marks it edited, which enables Apply.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e) => DialogEdited = true;

        private bool ValidateChanges()
        {
            // Returns on its first pass, so it acts as an if. An empty class list also satisfies
            // All and shows the error.
            while (MovementClassSource.All(mc => !mc.IsSelected))
            {
                System.Windows.MessageBox.Show((string)TryFindResource("dialogOutputNoSelectionErrorText"),
                    (string)TryFindResource("dialogOutputNoSelectionErrorCaption"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps false to true and null to false, and leaves true as it is. Example: an
        /// indeterminate box (null) becomes unchecked, so the caller then deselects every item.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            var nextCheckState = selectAllChkbox.IsChecked;

            switch (nextCheckState)
            {
                case false:
                    nextCheckState = true;
                    break;
                case null:
                    nextCheckState = false;
                    break;
            }

            selectAllChkbox.IsChecked = nextCheckState;
        }

        /// <summary>
        /// All selected gives checked, none selected gives unchecked, and a mix gives
        /// indeterminate. An empty list counts as all selected and shows checked.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource == null)
                return;

            else if (MovementClassSource.All(o => o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = true;

            else if (MovementClassSource.All(o => !o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = false;

            else
                checkboxSelectAllMovementClasses.IsChecked = null;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e) => RefreshMovementClassesSelection();

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is normalised first, and every item then follows it; only an
            // exact true selects.
            var chkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(chkbox);

            var setSelectValue = chkbox.IsChecked == true;
            foreach (var item in MovementClassSource)
                item.IsSelected = setSelectValue;

            // Set explicitly because changing item IsSelected in code may not raise a binding
            // source update.
            DialogEdited = true;
        }
        private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e) => RefreshAllZoneODPairsCheckBoxSelection();

        /// <summary>
        /// Counts the selected OD entries and compares the count with the total. Example: 3 of 5
        /// gives indeterminate, 0 of 5 unchecked, 5 of 5 checked. An empty collection gives 0 == 0,
        /// which shows checked.
        /// </summary>
        private void RefreshAllZoneODPairsCheckBoxSelection()
        {
            if (VolumeBin == null)
                return;

            var nselected = 0;
            foreach (var zs in VolumeBin.SortedODSelectionsWithAllZones)
            {
                switch (zs.IsSelected)
                {
                    case true:
                        nselected++;
                        break;

                    default:
                        continue;
                }
            }

            // Count() enumerates the collection a second time, so the total is computed separately
            // from the loop.
            if (nselected == VolumeBin.SortedODSelectionsWithAllZones.Count())
                checkboxSelectAllODPairs.IsChecked = true;

            else if (nselected == 0)
                checkboxSelectAllODPairs.IsChecked = false;

            else
                checkboxSelectAllODPairs.IsChecked = null;
        }

        private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
        {

            var chkbox = checkboxSelectAllODPairs;

            ChangeSelectAllCheckBoxIsChecked(chkbox);

            // Get user intention to select all or none
            var setSelectValue = chkbox.IsChecked == true;

            // select or deselect
            switch (VolumeBin)
            {
                // Without a volume bin nothing is selected, but the dialog is still marked edited
                // below.
                case null: break;

                default:
                    foreach (var item in VolumeBin.SortedODSelectionsWithAllZones)
                        item.IsSelected = setSelectValue;

                    break; 
            }

            DialogEdited = true;
        }

        //Click event in ListBox item checkbox
        private void lbZoneODPairs_Click(object sender, RoutedEventArgs e) => RefreshAllZoneODPairsCheckBoxSelection();

        #endregion
    }
}
