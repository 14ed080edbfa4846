/*
 * A dialog for choosing lane display options, route display options and zone OD pairs for
 * assignment schemes, editing the shared objects held by UserSettingsManager in place. On load it
 * writes a snapshot of all user settings to a transitory temp file. Apply marks the settings
 * modified and rewrites the snapshot. On close, an accepted dialog marks the settings modified,
 * while any other close reloads the snapshot if something was edited; the temp file is then
 * deleted. DialogEdited tracks edits: binding source updates and select-all clicks set it, and it
 * gates Apply.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using System.Windows.Input;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignLaneDisplayDialog.xaml
    /// </summary>
    public partial class AssignLaneDisplayDialog
    {
        #region Public Dependency Properties

        /// <summary>
        /// True after any reported binding update or select-all click; AcceptChanges and
        /// RejectChanges read it to decide whether to mark settings modified or restore the
        /// snapshot.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(AssignLaneDisplayDialog));

        /// <summary>
        /// The change callback rebuilds MovementClassSource and VolumeBin each time a new scheme
        /// collection is assigned.
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty =
            DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>),
                typeof(AssignLaneDisplayDialog), new UIPropertyMetadata(null,
                    (s, e) => ((AssignLaneDisplayDialog)s).AssignSchemesPropertyChanged(e)));

        public IEnumerable<AssignScheme> AssignSchemes
        {
            get => (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty);
            set => SetValue(AssignSchemesProperty, value);
        }

        /// <summary>
        /// Snapshot path written on load and after each Apply; RejectChanges reads it on close
        /// before it is deleted.
        /// </summary>
        private string _tempXMLFilePath;
        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        /// <summary>
        /// Taken from the first scheme only; null when there are no schemes, and the OD pair
        /// handlers skip their loops in that case.
        /// </summary>
        public static readonly DependencyProperty VolumeBinProperty =
            DependencyProperty.Register("VolumeBin", typeof(AssignVolumeBin), typeof(AssignLaneDisplayDialog));

        public AssignVolumeBin VolumeBin
        {
            get => (AssignVolumeBin)GetValue(VolumeBinProperty);
            set => SetValue(VolumeBinProperty, value);
        }

        public static readonly DependencyProperty MovementClassSourceProperty =
        DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>),
                typeof(AssignLaneDisplayDialog), new UIPropertyMetadata(null));

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }

        public static DependencyProperty AssignTripMatrixZoneODsProperty =
            DependencyProperty.Register("AssignTripMatrixZoneODs", typeof(IList<AssignTripMatrixZoneOD>),
                typeof(AssignLaneDisplayDialog), new UIPropertyMetadata(null));

        public IList<AssignTripMatrixZoneOD> AssignTripMatrixZoneODs
        {
            get => (IList<AssignTripMatrixZoneOD>)GetValue(AssignTripMatrixZoneODsProperty);
            set => SetValue(AssignTripMatrixZoneODsProperty, value);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Reads live from UserSettingsManager, so checkbox edits change the shared settings
        /// directly; rolling back therefore reloads the whole settings file.
        /// </summary>
        public IEnumerable<Options_LaneDisplay> LaneDisplaySource => UserSettingsManager.SortedOptions_LaneDisplays_visible;
        public IEnumerable<Options_AssignDisplayRouteOptions> AssignDisplayRouteOptionsSource => UserSettingsManager.SortedOptions_AssignDisplayRouteOptions;
        #endregion

        #region Constructor 

        public AssignLaneDisplayDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Assigning null does nothing here, so MovementClassSource and VolumeBin keep their
        /// previous values.
        /// </summary>
        private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IEnumerable<AssignScheme>)
            {
                CreateMCSource();
                VolumeBin = AssignSchemes.FirstOrDefault()?.VolumeBin;
            }
        }

        void UpdateDialogTitle()
        {
            string _ = (string)FindResource("dialogtextDesireLinesTitle");
        }

        /// <summary>
        /// Keeps classes present in some scheme's volume bin and in some scheme's network, plus
        /// class 0. For example, volume classes {1,2,3} and network classes {2,3,4} give {2,3,0},
        /// and only report entries whose MC_class is in that set are listed.
        /// </summary>
        private void CreateMCSource()
        {
            var standardReportMCs = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 408); // ReportID 408 is Assign report

            var volumeMCs = AssignSchemes
                .SelectMany(s => s.VolumeBin.SortedIncludedVolumeMCs)
                .Select(m => m.MCClass)
                .Distinct().ToList();

            var mcClasses = AssignSchemes
                .SelectMany(s => s.Network.IncludedMCClasses)
                .Distinct().ToList();

            var intersect = volumeMCs
                .Intersect(mcClasses)
                .ToList();

            // Class 0 is added unconditionally, so a report entry with MC_class 0 is listed even
            // when no scheme includes it.
            intersect.Add(0);
            intersect.OrderBy(m => m);


            // The result keeps the order of Options_StandardReportMCs, not the order of intersect.
            var selectableMCs = standardReportMCs
                .Where(mc => intersect.Contains(mc.MC_class)).ToList();

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(selectableMCs);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The snapshot is taken before any edit is possible, and DialogEdited is cleared last so
        /// that syncing the select-all checkbox does not count as an edit.
        /// </summary>
        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshLaneDisplaySelection();
            DialogEdited = false;
        }

        /// <summary>
        /// Runs on every close path; a close through the window frame leaves DialogResult null,
        /// which counts as a reject. The temp file is deleted only after RejectChanges has had a
        /// chance to reload it.
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {
            if (DialogResult ?? false)
                AcceptChanges();
            else
                RejectChanges();

            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// The loop runs once: failed validation returns and leaves the dialog open, while success
        /// sets DialogResult, which closes it and leads to AcceptChanges in dialog_Closed.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            while (true)
            {
                if (ValidateChanges()) break;
                else return;
            }

            DialogResult = true;
            return;
        }
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Rewriting the snapshot means a later Cancel rolls back only to this point. AcceptChanges
        /// clears DialogEdited, so Apply stays disabled until the next edit.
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

 
        /// <summary>
        /// Applies changes on Dialog and mark settings modified True
        /// </summary>
        private void AcceptChanges()
        {
            if (DialogEdited) UserSettingsManager.UserSetting.IsModified = true;
            DialogEdited = false;
        }

        /// <summary>
        /// Resets buttons on Dialog and marks DialogEdited False
        /// </summary>
        private void RejectChanges()
        {
            // The file is reloaded only when something was edited; otherwise the in-memory
            // settings are left untouched.
            if (DialogEdited) UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            DialogEdited = false;
        }

        /// <summary>
        /// Any binding source update routed to the dialog counts as an edit.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }
        #endregion
        /// <summary>
        /// Requires at least one route option with IsSelected_Lane and at least one lane display
        /// with IsSelected_Assign. All returns true on an empty source, so an empty list also
        /// fails. Both checks show the same message resources.
        /// </summary>
        private bool ValidateChanges()
        {
            if (AssignDisplayRouteOptionsSource.All(mc => mc.IsSelected_Lane == false))
            {
                MessageBox.Show(
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (LaneDisplaySource.All(mc => mc.IsSelected_Assign == false))
            {
                MessageBox.Show(
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the checkbox state after the click: true stays true, indeterminate becomes false,
        /// and false becomes true.
        /// </summary>
        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            switch (selectAllChkbox.IsChecked)
            {
                case true:
                    break;
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Sets the select-all checkbox to checked when every lane display is selected, unchecked
        /// when none is, and indeterminate for a mix. An empty source satisfies the first All, so
        /// it shows checked.
        /// </summary>
        private void RefreshLaneDisplaySelection()
        {
            if (LaneDisplaySource.All(o => o.IsSelected_Assign == true))
                checkboxSelectAllLaneDisplays.IsChecked = true;
            else if (LaneDisplaySource.All(o => o.IsSelected_Assign == false))
                checkboxSelectAllLaneDisplays.IsChecked = false;
            else
                checkboxSelectAllLaneDisplays.IsChecked = null;
        }

        private void LaneDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshLaneDisplaySelection();
        }

        /// <summary>
        /// Every lane display takes the resulting state, and only true selects; the edit is flagged
        /// because these changes bypass the bindings.
        /// </summary>
        private void checkboxSelectAllLaneDisplays_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = checkboxSelectAllLaneDisplays;
            ChangeSelectAllCheckBoxIsChecked(checkbox);

            var newSelectedValue = checkboxSelectAllLaneDisplays.IsChecked == true;

            foreach (Options_LaneDisplay mc in LaneDisplaySource)
                mc.IsSelected_Assign = newSelectedValue;

            DialogEdited = true;
        }

        private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshAllZoneODPairsCheckBoxSelection();
        }

        /// <summary>
        /// Counts the selected pairs, so 3 of 5 selected shows indeterminate. An empty list gives n
        /// = 0 = Count(), which shows checked. With no VolumeBin the checkbox is left as it was.
        /// </summary>
        private void RefreshAllZoneODPairsCheckBoxSelection()
        {
            var n = 0;

            if (VolumeBin == null)
                return;

            foreach (AssignZoneODSelection od in VolumeBin.SortedODSelectionsWithAllZones)
                if (od.IsSelected)
                    n++;

            if (n == VolumeBin.SortedODSelectionsWithAllZones.Count())
                checkboxSelectAllODPairs.IsChecked = true;
            else if (n == 0)
                checkboxSelectAllODPairs.IsChecked = false;
            else
                checkboxSelectAllODPairs.IsChecked = null;
        }

        /// <summary>
        /// Sets every OD pair to the resulting state. DialogEdited is set even when VolumeBin is
        /// null and nothing changed.
        /// </summary>
        private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = checkboxSelectAllODPairs;
            ChangeSelectAllCheckBoxIsChecked(checkbox);

            var newSelectedValue = checkboxSelectAllODPairs.IsChecked == true;
            if (VolumeBin != null)
            {
                foreach (AssignZoneODSelection od in VolumeBin
                    .SortedODSelectionsWithAllZones)
                {
                    od.IsSelected = newSelectedValue;
                }
            }

            DialogEdited = true;
        }

        /// <summary>
        /// Unlike ZoneODPairCheckbox_Click, this handler also flags the dialog as edited.
        /// </summary>
        private void lbZoneODPairs_Click(object sender, RoutedEventArgs e)
        {
            RefreshAllZoneODPairsCheckBoxSelection();
            DialogEdited = true;
        }
    }
}
