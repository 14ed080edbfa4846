/*
 * A WPF dialog for choosing which movement classes are selected for a set of network sites,
 * editing the shared user settings in place. Assigning NetworkSites gathers the sites' distinct
 * CCGs and filters the movement-class options down to the classes those CCGs include. On load the
 * user settings are saved to a transitory temp file as a snapshot. Apply marks the settings
 * modified and refreshes the snapshot, while closing without OK reloads the snapshot if anything
 * was edited. DialogEdited drives both Apply's availability and whether changes are kept or rolled
 * back, and the temp file is deleted on close.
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
    /// <summary>
    /// Interaction logic for NetworkSitePhaseSequenceDialog.xaml
    /// </summary>
    public partial class NetworkSitePhaseSequenceDialog : GeneralPurposeModelDialog
    {
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkSitePhaseSequenceDialog));
        /// <summary>
        /// The change callback rebuilds CCGs and MovementClassSource whenever NetworkSites is set
        /// to a non-null value; the load handler and validation read the MovementClassSource built
        /// there.
        /// </summary>
        public static readonly DependencyProperty NetworkSitesProperty = DependencyProperty.Register("NetworkSites", typeof(IEnumerable<NetworkSite>), typeof(NetworkSitePhaseSequenceDialog), new UIPropertyMetadata(null, (s, e) => { ((NetworkSitePhaseSequenceDialog)s).NetworkSitesPropertyChanged(e); }));
        public static readonly DependencyProperty CCGsProperty = DependencyProperty.Register("CCGs", typeof(IEnumerable<NetworkCCG>), typeof(NetworkSitePhaseSequenceDialog));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkSitePhaseSequenceDialog));

        /// <summary>
        /// Snapshot file written on load and on Apply; RejectChanges restores from it and the close
        /// handler deletes it.
        /// </summary>
        private string _tempXMLFilePath;

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public IEnumerable<NetworkSite> NetworkSites
        {
            get { return (IEnumerable<NetworkSite>)GetValue(NetworkSitesProperty); }
            set { SetValue(NetworkSitesProperty, value); }
        }

        public IEnumerable<NetworkCCG> CCGs
        {
            get { return (IEnumerable<NetworkCCG>)GetValue(CCGsProperty); }
            set { SetValue(CCGsProperty, value); }
        }

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public NetworkSitePhaseSequenceDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Only standard-report movement-class options with ReportID 123 are candidates.
            var basicMCsOfOutputTables = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 123);

            var ccgs = new List<NetworkCCG>();

            // Collects each site's CCG once, skipping sites without one, so two sites sharing a
            // CCG contribute it a single time.
            foreach (var site in NetworkSites)
            {
                if (site.NetworkCCG == null) continue;
                if (ccgs.Contains(site.NetworkCCG)) continue;

                ccgs.Add(site.NetworkCCG);
            }

            CCGs = ccgs;

            // Union of classes included by any collected CCG: if one includes {1,2} and another
            // {2,3}, only options whose MC_class is 1, 2 or 3 are kept below.
            var includedNetworkSiteMovementClasses = ccgs.SelectMany(ccg => ccg.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);

            var mcSource = basicMCsOfOutputTables.Where(mc => includedNetworkSiteMovementClasses.Contains(mc.MC_class));

            // The collection holds the same option objects as the settings query, so toggling
            // IsSelected here changes the user settings directly.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcSource);
        }

        private void NetworkSitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (NetworkSites != null)
                CreateMCSource();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Snapshot is taken before any edit so RejectChanges can restore it.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets the select-all box to match the current selections.
            RefreshMovementClassesSelection();

            // Starts unedited, so Apply stays disabled until a change.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // OK keeps edits; Cancel or any other close reverts them.
            if (DialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            // Deleted only after accept or reject, because RejectChanges reads this file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A failed validation leaves the dialog open.
            if (ValidateChanges() == false) return;

            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            // Re-snapshotting means a later Cancel rolls back only edits made after Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            // Only flags the settings as modified; nothing is written to disk here.
            if (DialogEdited == true)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited == true)
            {
                // Reloading the snapshot overwrites the in-memory settings; skipped when nothing
                // changed.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        /// <summary>
        /// Adjusts the state the click left: indeterminate becomes unchecked, unchecked becomes
        /// checked and checked stays checked, so the result is never indeterminate.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (selectAllChkbox.IsChecked == null)
                selectAllChkbox.IsChecked = false;

            else if (selectAllChkbox.IsChecked == false)
                selectAllChkbox.IsChecked = true;
        }

        private bool ValidateChanges()
        {
            // An empty list also fails, since All is true on an empty sequence.
            if (MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void RefreshMovementClassesSelection()
        {
            // On an empty list both All checks are true, so the first branch wins and the box
            // shows checked.
            if (MovementClassSource.All(o => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (MovementClassSource.All(o => o.IsSelected == false))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else
            {
                checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(checkbox);

            // Checked selects every listed class; unchecked clears them all.
            var selectAll = checkbox.IsChecked == true;

            foreach (var mc in MovementClassSource)
            {
                mc.IsSelected = selectAll;
            }

            // Marks the dialog edited directly, since the loop changes the options in code rather
            // than through the bound controls.
            DialogEdited = true;
        }
    }
}
