/*
 * A WPF dialog for choosing which detailed output tables are visible. It snapshots the user
 * settings to a temporary file on load and marks the dialog as edited when a binding writes back
 * or the select-all box changes tables. OK and Apply accept the edits, and Apply also
 * re-snapshots, so a later cancel rolls back only what changed after it. Closing without a true
 * result reloads the snapshot, and the temporary file is deleted on every close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Windows
{
    public partial class SiteOutputDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Snapshot path, set on load and read by Apply, RejectChanges and close.
        /// </summary>
        private string _tempXMLFilePath = default!;

        public SiteOutputDialog()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SiteOutputDialog), null);

        /// <summary>
        /// Lazy filter that is re-evaluated on each enumeration: a table is listed only when both
        /// its group and the table itself are Editvisible. First throws if a table's GroupID has no
        /// matching group.
        /// </summary>
        public IEnumerable<Options_DetailedTable> DetailedOutputSource => UserSettingsManager.Options_DetailedTables.Where(delegate (Options_DetailedTable dt)
        {
            if (UserSettingsManager.SortedOptions_DetailedTablesGroups.First((Options_DetailedTableGroup grp) => (grp.GroupID == dt.GroupID)).Editvisible)
            {
                return dt.Editvisible;
            };
            return false;
        });

        public bool DialogEdited { get { return (bool)GetValue(DialogEditedProperty); } set { SetValue(DialogEditedProperty, value); } }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must exist before any edit so that RejectChanges has a state to
            // restore.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshDetailedOutputSelection();
            ApplyListboxGroupings();

            // Each session starts unedited, so Apply stays disabled until something changes.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null or false result both count as a cancel and revert.
            if (DialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void ApplyListboxGroupings()
        {
            // Groups the list items by GroupID through the default view of the ItemsSource. The
            // cast assumes that view is a CollectionView.
            CollectionView itemsView = (CollectionView)CollectionViewSource.GetDefaultView(lbDetailedOutput.ItemsSource);
            PropertyGroupDescription groupDescription = new("GroupID");
            itemsView.GroupDescriptions.Add(groupDescription);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            // Re-snapshotting makes the applied state the new baseline for a later cancel.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;

                refreshSiteMovementDisplaysSource();
                refreshSiteLaneDisplaysSource();
            }

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Settings are reloaded only when something changed, which avoids a needless file
                // read.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Raised when a binding that notifies on source update writes a value back, so any bound
        /// edit enables Apply.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        #region checkboxes
        /// <summary>
        /// Steps the select-all box forward: null becomes false, false becomes true, and true is
        /// left unchanged.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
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

            return;
        }

        private void RefreshDetailedOutputSelection()
        {
            // All returns true on an empty sequence, so an empty list shows the box as checked.
            if (DetailedOutputSource.All(o => o.Visible))
            {
                checkboxSelectAllDetailedOutput.IsChecked = true;
            }
            else if (DetailedOutputSource.All(o => !o.Visible))
            {
                checkboxSelectAllDetailedOutput.IsChecked = false;
            }
            else
            {
                checkboxSelectAllDetailedOutput.IsChecked = null;
            }
        }

        private void DetailedOutputCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshDetailedOutputSelection();
        }

        private void checkboxSelectAllDetailedOutput_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllDetailedOutput;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // Only a checked box shows the tables. A false or null box hides every listed table.
            var check = false;
            switch (selectAllChkbox.IsChecked)
            {
                case true:
                    check = true;
                    break;
            }

            // Affects only the tables that pass the DetailedOutputSource filter. Hidden groups
            // keep their state.
            foreach (var tableDetail in DetailedOutputSource)
            {
                tableDetail.Visible = check;
            }

            // Setting Visible directly may not pass through a binding, so the edit is flagged here
            // explicitly.
            DialogEdited = true;
        }

        private void CheckboxSameAsVolDialog_Checked(object sender, RoutedEventArgs e)
        {
            // Runs the main window's command with the main window as the target. The dialog's edit
            // state is not touched.
            MainWindow.VolumeDisplayMethodUpdateCommand.Execute(null, Application.Current.MainWindow);
        }
        #endregion

        #region Refreshers
        private void refreshSiteMovementDisplaysSource()
        {
        }

        private void refreshSiteLaneDisplaysSource()
        {
        }
        #endregion
    }
}
