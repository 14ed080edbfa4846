/*
 * Lets the user pick which OD pairs, movement classes, trip displays and route display options
 * feed an OD paths output. The choices are edited directly in the shared user settings, and a
 * snapshot lets them be reverted. On load the dialog writes all user settings to a transitory temp
 * file and syncs its three select-all checkboxes with the items they cover. Clicking an item
 * refreshes its select-all box, and clicking a select-all box pushes one value to every item.
 * DialogEdited tracks unsaved edits and enables Apply, which re-snapshots the settings. On close,
 * an OK result marks settings modified; any other result reloads the snapshot if edits were made,
 * and the temp file is then deleted.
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
    /// Interaction logic for ODPathsOutputDialog.xaml
    /// </summary>
    public partial class ODPathsOutputDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties

        /// <summary>
        /// True once a checkbox or bound value changes after load, Apply or close. It enables Apply
        /// and decides whether closing without OK reloads the snapshot.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(ODPathsOutputDialog));
        /// <summary>
        /// Setting this rebuilds MovementClassSource and VolumeBin through
        /// AssignSchemesPropertyChanged. It should be assigned before Loaded so the initial
        /// checkbox refresh has items to inspect.
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty = DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(ODPathsOutputDialog), new UIPropertyMetadata(null, (s, e) => ((ODPathsOutputDialog)s).AssignSchemesPropertyChanged(e)));
        public static readonly DependencyProperty ListOfODDictsProperty = DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<OutputAssignOD, bool>>), typeof(ODPathsOutputDialog));
        /// <summary>
        /// Holds the OD selections that the OD-pair checkboxes act on; while it is null those
        /// handlers change no selection.
        /// </summary>
        public static readonly DependencyProperty VolumeBinProperty = DependencyProperty.Register("VolumeBin", typeof(AssignVolumeBin), typeof(ODPathsOutputDialog));
        /// <summary>
        /// Movement classes offered for selection, rebuilt by CreateMCSource whenever AssignSchemes
        /// changes.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(ODPathsOutputDialog));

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

        #endregion

        #region Binding properties

        public static DependencyProperty ZoneODPairsProperty = DependencyProperty.Register
           (
               "ZoneODPairs",
               typeof(IList<OutputAssignOD>),
               typeof(ODPathsOutputDialog)
           );
        public static DependencyProperty AssignTripMatrixZoneODsProperty = DependencyProperty.Register
           (
               "AssignTripMatrixZoneODs",
               typeof(IList<AssignTripMatrixZoneOD>),
               typeof(ODPathsOutputDialog)
           );
        public static DependencyProperty AssignTripMatrixZoneODDictProperty = DependencyProperty.Register
           (
               "AssignTripMatrixZoneODDict",
               typeof(Dictionary<AssignTripMatrixZoneOD, bool>),
               typeof(ODPathsOutputDialog)
           );
        public IList<OutputAssignOD> ZoneODPairs
        {
            get { return (IList<OutputAssignOD>)GetValue(ZoneODPairsProperty); }
            set { SetValue(ZoneODPairsProperty, value); }
        }
        public IList<AssignTripMatrixZoneOD> AssignTripMatrixZoneODs
        {
            get { return (IList<AssignTripMatrixZoneOD>)GetValue(AssignTripMatrixZoneODsProperty); }
            set { SetValue(AssignTripMatrixZoneODsProperty, value); }
        }
        public Dictionary<AssignTripMatrixZoneOD, bool> AssignTripMatrixZoneODDict
        {
            get { return (Dictionary<AssignTripMatrixZoneOD, bool>)GetValue(AssignTripMatrixZoneODDictProperty); }
            set { SetValue(AssignTripMatrixZoneODDictProperty, value); }
        }

        /// <summary>
        /// Read from the user settings on each access, so flow selections made here live in the
        /// shared settings that RejectChanges can reload.
        /// </summary>
        public IEnumerable<Options_AssignDisplayRouteOptions> AssignDisplayRouteOptionsSource
        {
            get
            {
                return UserSettingsManager.SortedOptions_AssignDisplayRouteOptions;
            }
        }

        /// <summary>
        /// Re-runs the Visible filter on every access, so only visible trip display options are
        /// shown, counted by the select-all box and changed by it.
        /// </summary>
        public IEnumerable<Options_AssignODTripDisplay> TripDisplaySource
        {
            get
            {
                return UserSettingsManager.SortedOptions_AssignODTripDisplay.Where(d => d.Visible);
            }
        }

        #endregion
        private string _tempXMLFilePath; // XML file path where the data loaded from the file is stored temporarily, to allow the option to undo/revert changes made in this dialog

        /// <summary>
        /// A null NewValue fails the type pattern, so clearing AssignSchemes leaves
        /// MovementClassSource and VolumeBin unchanged. Otherwise the movement class list is
        /// rebuilt first, and VolumeBin is then taken from the first scheme.
        /// </summary>
        void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.NewValue)
            {
                case IEnumerable<AssignScheme> schemes:
                    CreateMCSource();
                    VolumeBin = schemes.FirstOrDefault().VolumeBin;
                    break;
            }
        }

        #region Misc functions

        /// <summary>
        /// Looks up the title text resource of this dialog
        /// </summary>
        private void UpdateDialogTitle()
        {
            _ = (string)FindResource("dialogtextDesireLinesTitle");
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ODPathsOutputDialog()
        {
            InitializeComponent();
        }

        #endregion

        void CreateMCSource()
        {
            // Lists only classes found both in some scheme's volume bin and in some scheme's
            // network, plus class 0, taken from the report options with ID 411 and ordered by
            // class. For example, volume classes {1,2,3} and network classes {2,3,4} intersect to
            // {2,3}; adding 0 lists the options for classes 0, 2 and 3, in that order.
            var normalMCClass = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 411).OrderBy(mc => mc.MC_class);
            var amcsInOutput = AssignSchemes.SelectMany(s => s.VolumeBin.IncludedVolumeMCs).Select(m => m.MCClass).Distinct().ToList();
            var mcsInNetwork = AssignSchemes.SelectMany(s => s.Network.IncludedMCClasses).Distinct().ToList();
            var intersect = amcsInOutput.Intersect(mcsInNetwork).ToList();
            // Class 0 is added after the intersection, so its option is listed whenever one
            // exists, whatever the schemes contain.
            intersect.Add(0);
            intersect.OrderBy(m => m);
            var amcs = normalMCClass.Where(mc => intersect.Contains(mc.MC_class)).ToList();
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(amcs);
        }

        #region ZoneODDialog events

        /// <summary>
        /// The snapshot is written before any refresh or edit, so it holds the settings as they
        /// were when the dialog opened. DialogEdited is cleared last so the dialog starts out
        /// unedited.
        /// </summary>
        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // create temporary file path
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // save original data to temp file
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshAllZoneODPairsCheckBoxSelection();
            RefreshMovementClassesSelection();
            RefreshTripDisplaySelection();

            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A DialogResult of false or null, such as a window closed without OK or Cancel, takes
            // the reject path. The temp file is deleted only afterwards, because RejectChanges may
            // still read it.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:

                    RejectChanges();
                    break;
            }

            // get rid of temp file at this point
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        #endregion

        #region Command Events

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The loop runs at most once. A failed validation returns with the dialog still open,
            // after ValidateChanges has shown its message. Only a pass sets DialogResult, which
            // closes the dialog and leads to AcceptChanges in dialog_Closed.
            while (true)
            {
                if (ValidateChanges())
                {
                    break;
                }
                else
                {
                    return;
                }
            }
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Commits the edits, then overwrites the snapshot with the current settings, so a later
        /// Cancel reverts only to this Apply point.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is available only while there are edits since load or the last Apply.
            e.CanExecute = DialogEdited;
        }

        #endregion

        #region Accept or Reject changes

        /// <summary>
        /// Resets dialog state after changes have been made and confirmed (OK was clicked)
        /// </summary>
        private void AcceptChanges()
        {
            // IsModified is only ever raised here, so pressing OK with no edits leaves it as it
            // was.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }
            DialogEdited = false;
        }
        /// <summary>
        /// Dismisses changes made in this dialog and restores the state of the program to how it was when the dialog was opened
        /// </summary>
        private void RejectChanges()
        {
            // Revert any changes made to the temporary dialogs since showing this dialog
            if (DialogEdited)
            {
                // Reload user settings from temp file
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Any data transfer from a binding to its source marks the dialog edited, enabling Apply
        /// and making a non-OK close reload the snapshot.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            while (true)
            {
                // Fails when no movement class is selected, or when the OD-pair or trip display
                // select-all box is fully unchecked, meaning none of its items is selected. A
                // partly selected (null) box passes: two of five OD pairs selected leaves the box
                // null and passes. An empty movement class list also fails, since All is true on
                // an empty sequence.
                if (MovementClassSource.All(mc => !mc.IsSelected) || checkboxSelectAllODPairs.IsChecked == false || checkboxSelectAllTripDisplays.IsChecked == false)
                {
                    break;
                }

                // Once the checks above pass, at least one route display option must be selected
                // for flow; an empty option list fails here too.
                if (AssignDisplayRouteOptionsSource.All(mc => !mc.IsSelected_Flow))
                {
                    MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                return true;
            }
            // Reached only through the break above, and shows the same no-selection message.
            MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        #endregion
        #region Handling select all checkbox for list of "modifyable" (i.e. not AllZones) zone OD pairs

        /// <summary>
        /// Normalises a select-all box after its own click: null becomes false, false becomes true
        /// and true is kept. Each caller then copies the result to every item, so a clicked box
        /// never stays in the mixed state.
        /// </summary>
        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            switch (selectAllChkbox.IsChecked)
            {
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
            }
        }

        #endregion

        #region Movement Class handlers

        /// <summary>
        /// Checks the select-all box when every class is selected, unchecks it when none is, and
        /// sets it to null for a mix. An empty list counts as all selected and checks the box.
        /// </summary>
        void RefreshMovementClassesSelection()
        {
            switch (MovementClassSource)
            {
                case null:
                    return;
                default:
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
                    return;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Only resyncs the select-all box and does not set DialogEdited itself.
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllMovementClasses);

            // Read after normalisation, so the value is true only when the box ended up checked.
            bool newValue = false;
            if (checkboxSelectAllMovementClasses.IsChecked == true)
            {
                newValue = true;
            }

            foreach (Options_StandardReportMC mc in MovementClassSource)
            {
                mc.IsSelected = newValue;
            }
            DialogEdited = true;
        }
        #endregion

        #region Handling select all checkbox for ZoneODPairs list

        private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshAllZoneODPairsCheckBoxSelection();
        }

        /// <summary>
        /// Counts the selected entries, including the all-zones one, and compares the count with
        /// the total. With five entries, 5 selected checks the box, 0 unchecks it and 3 sets it to
        /// null. An empty list gives 0 of 0 and checks the box.
        /// </summary>
        void RefreshAllZoneODPairsCheckBoxSelection()
        {
            if (VolumeBin == null)
                return;

            var numSelected = 0;

            foreach (AssignZoneODSelection sel in VolumeBin.SortedODSelectionsWithAllZones)
            {
                if (sel.IsSelected)
                {
                    ++numSelected;
                }
            }

            if (numSelected == VolumeBin.SortedODSelectionsWithAllZones.Count())
            {
                checkboxSelectAllODPairs.IsChecked = true;
            }
            else if (numSelected == 0)
            {
                checkboxSelectAllODPairs.IsChecked = false;
            }
            else
            {
                checkboxSelectAllODPairs.IsChecked = null;
            }
        }

        private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllODPairs);

            var newValue = false;
            if (checkboxSelectAllODPairs.IsChecked == true)
            {
                newValue = true;
            }

            // With no VolumeBin the box still changes and the dialog is still marked edited, but
            // no selection is touched.
            if (VolumeBin != null)
            {
                foreach (var selection in VolumeBin.SortedODSelectionsWithAllZones)
                {
                    selection.IsSelected = newValue;
                }
            }

            DialogEdited = true;
        }

        private void lbZoneODPairs_Click(object sender, RoutedEventArgs e)
        {
            // Unlike ZoneODPairCheckbox_Click, this also marks the dialog edited.
            RefreshAllZoneODPairsCheckBoxSelection();
            DialogEdited = true;
        }

        #endregion

        #region Handling select all checkbox for list of Trip Displays

        private void TripDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshTripDisplaySelection();
        }

        void RefreshTripDisplaySelection()
        {
            // Applies the same three-way rule as for movement classes, over visible trip displays
            // only. When no option is visible, the box is checked.
            if (TripDisplaySource.All(o => o.IsSelected))
            {
                checkboxSelectAllTripDisplays.IsChecked = true;
            }
            else if (TripDisplaySource.All(o => !o.IsSelected))
            {
                checkboxSelectAllTripDisplays.IsChecked = false;
            }
            else
            {
                checkboxSelectAllTripDisplays.IsChecked = null;
            }
        }

        private void checkboxSelectAllTripDisplays_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllTripDisplays);

            var newValue = false;
            if (checkboxSelectAllTripDisplays.IsChecked == true)
            {
                newValue = true;
            }

            // Only visible options are changed, so hidden ones keep their selection.
            foreach (var option in TripDisplaySource)
            {
                option.IsSelected = newValue;
            }
            DialogEdited = true;
        }
    }
    #endregion
}
