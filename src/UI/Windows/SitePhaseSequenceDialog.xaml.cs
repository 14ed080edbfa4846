/*
 * Builds a checklist of movement classes for a set of sites and makes edits to user settings
 * reversible until the dialog is closed. Assigning Sites rebuilds the list from the user settings
 * entries with report ID 123 whose class occurs in any of the sites. On load, the current settings
 * are saved to a temporary file. Binding updates and the select-all box set DialogEdited. Apply
 * marks the settings modified and saves them again, and a close without OK reloads the saved file
 * before it is deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// This dialog allows the user to choose which movement classes are included in the Site phase sequence output.
    /// </summary>
    public partial class SitePhaseSequenceDialog : GeneralPurposeModelDialog
    {
        #region Fields, dependency properties and constructors.

        /// <summary>
        /// Path of the settings snapshot taken on load. Apply overwrites it, so Cancel rolls back
        /// only the edits made since the last Apply.
        /// </summary>
        string tempXMLFilePath;

        #region Fields, dependency properties.

        /// <summary>
        /// Set by every binding source update and by the select-all box. It enables Apply and
        /// decides whether closing has to restore the snapshot.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SitePhaseSequenceDialog));
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// A non-null value rebuilds MovementClassSource. Setting it to null keeps the previous
        /// list.
        /// </summary>
        public static readonly DependencyProperty SitesProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(SitePhaseSequenceDialog), new UIPropertyMetadata(
            null, (s, e) => ((SitePhaseSequenceDialog)s).SitesPropertyChanged(e)));
        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(SitePhaseSequenceDialog));
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }
        #endregion

        #region Constructor.

        public SitePhaseSequenceDialog()
        {
            InitializeComponent();
        }
        #endregion
        #endregion

        #region Event handlers.

        void SitesPropertyChanged(DependencyPropertyChangedEventArgs e) { if (Sites != null) CreateMCSource(); }

        /// <summary>
        /// The result keeps the order of Options_StandardReportMCs, not the sorted site order. For
        /// example, entries for classes 5, 2 and 9, with sites that include 2 and 5, give 5 then 2.
        /// The items are the entries held in user settings, so ticking one changes that entry.
        /// </summary>
        void CreateMCSource()
        {
            // Find all user defined Movement Classes
            var userDefinedMovementClassReportIDs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 123);
            // Store all Movement Classes with included streams in any of the selected Sites
            var includedSiteMovementClasses = Sites
                .SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);
            // Select user defined Movement Classes from Options_StandardReportMCs with included streams
            var combinedMovementClasses = userDefinedMovementClassReportIDs.Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(combinedMovementClasses);
        }

        /// <summary>
        /// MovementClassSource must already exist here, because RefreshMovementClassesSelection
        /// enumerates it. DialogEdited is cleared last, so the dialog opens with Apply disabled.
        /// </summary>
        void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Create a temporary XML settings file
            tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(tempXMLFilePath);

            // Refresh movement class box
            RefreshMovementClassesSelection();

            DialogEdited = false;
        }
        void dialog_Closed(object sender, EventArgs e)
        {
            // Closing through the window frame leaves DialogResult null, which is handled like
            // Cancel. Any rollback happens before the snapshot file is deleted.
            if (DialogResult == null) RejectChanges();
            else if (DialogResult == false) RejectChanges();
            else AcceptChanges();

            // Delete temporary XML settings file
            TempFilesManager.DeleteTransitoryTempFile(tempXMLFilePath);
        }
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges()) return;

            DialogResult = true;
        }
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) { DialogResult = false; }

        /// <summary>
        /// Commits, then saves the current settings over the snapshot, so a later Cancel returns to
        /// this point.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = DialogEdited; }
        #endregion

        #region Regular methods.
        /// <summary>
        /// The body clears DialogEdited, so it runs at most once and flags the settings as modified
        /// only when something was edited.
        /// </summary>
        void AcceptChanges()
        {
            while (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                DialogEdited = false;
            }
        }
        /// <summary>
        /// Reloading the snapshot is skipped when nothing was edited.
        /// </summary>
        void RejectChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.LoadDataFromUserFile(tempXMLFilePath);
                DialogEdited = false;
            }
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e) { DialogEdited = true; }

        /// <summary>
        /// Indeterminate becomes unchecked, unchecked becomes checked, and checked stays as it is,
        /// so the box never ends this call indeterminate.
        /// </summary>
        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (!selectAllChkbox.IsChecked.HasValue) selectAllChkbox.IsChecked = false;
            else if (selectAllChkbox.IsChecked == false) selectAllChkbox.IsChecked = true;
        }

        bool ValidateChanges()
        {
            // With an empty list, All returns true, so OK is refused and the error message is
            // shown.
            if (MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        void RefreshMovementClassesSelection()
        {
            // Mirrors the items: all selected gives checked, none gives unchecked, and a mix gives
            // indeterminate (2 of 3 selected gives null). An empty list gives checked.
            if (MovementClassSource.All(o => o.IsSelected == true)) checkboxSelectAllMovementClasses.IsChecked = true;
            else if (MovementClassSource.All(o => o.IsSelected == false)) checkboxSelectAllMovementClasses.IsChecked = false;
            else checkboxSelectAllMovementClasses.IsChecked = null;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e) { RefreshMovementClassesSelection(); }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllMovementClasses);
            bool? IsChecked = checkboxSelectAllMovementClasses.IsChecked;

            // The box is true or false here, so every item is set to match it.
            if (IsChecked == true)
            {
                foreach (var item in MovementClassSource)
                    item.IsSelected = true;
            }
            else
            {
                foreach (var item in MovementClassSource)
                    item.IsSelected = false;
            }

            DialogEdited = true;
        }
        #endregion
    }
}
