/*
 * Lets the user choose which visible lane displays are selected for a site, with a three-state
 * "select all" checkbox that summarises the individual choices. On load, all user settings are
 * saved to a temporary file as a snapshot. Closing with a non-true result reloads that snapshot if
 * anything was edited; OK or Apply instead flags the settings as modified. Apply also retakes the
 * snapshot, so a later cancel rolls back only to the applied state. DialogEdited records edits,
 * enables Apply and decides whether rollback or flagging happens, and the temp file is deleted on
 * every close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
    public partial class SiteLaneDisplaysDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// True while there are edits since load or since the last Apply; AcceptChanges and
        /// RejectChanges clear it.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SiteLaneDisplaysDialog));
        public static readonly DependencyProperty SitesProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(SiteLaneDisplaysDialog), new UIPropertyMetadata(null, delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            ((SiteLaneDisplaysDialog)s).SitesPropertyChanged(e);
        }));

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        string _tempXMLFilePath;
        /// <summary>
        /// Re-read from UserSettingsManager on every access; the checkboxes and the All/foreach
        /// calls below all work on these items' IsSelected_Site.
        /// </summary>
        public IEnumerable<Options_LaneDisplay> LaneDisplaySource => UserSettingsManager.SortedOptions_LaneDisplays_visible;

        public SiteLaneDisplaysDialog()
        {
            InitializeComponent();
        }

        void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(MethodInfo.GetCurrentMethod());
            System.Diagnostics.Debug.Indent();
            _ = Sites;
            System.Diagnostics.Debug.Unindent();
        }

        void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must exist before any edit so that RejectChanges has something to
            // reload.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshLaneDisplaySelection();

            // Cleared last, so the setup work done on load never counts as a user edit.
            DialogEdited = false;
        }

        void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is a nullable bool, so closing from the title bar (null) falls to
            // default and is handled like Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
                    break;

                default:
                    RejectChanges();
                    TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
                    break;
            }
        }

        void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A failed validation leaves DialogResult unset, so the dialog stays open after the
            // error box.
            if (ValidateChanges())
            {
                DialogResult = true;
            }
        }

        void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Retaking the snapshot makes the applied state the new rollback point.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        void AcceptChanges()
        {
            // The while with an immediate break works as an if: settings are flagged as modified
            // only when something was edited.
            while (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                break;
            }
            DialogEdited = false;
        }

        void RejectChanges()
        {
            while (DialogEdited)
            {
                // Reloads only when edited, so closing an untouched dialog leaves the settings
                // exactly as they are.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
                break;
            }

            DialogEdited = false;
        }

        void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(MethodInfo.GetCurrentMethod());

            // Any target-to-source binding transfer raised to the dialog counts as an edit.
            DialogEdited = true;
        }

        bool ValidateChanges()
        {
            // All returns true on an empty sequence, so with no visible lane displays OK is always
            // refused.
            if (LaneDisplaySource.All(md => !md.IsSelected_Site))
            {
                var result = MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            while (true)
            {
                switch (selectAllChkbox.IsChecked)
                {
                    // The mapping is unchecked to checked and indeterminate to unchecked, while
                    // checked stays checked; afterwards IsChecked is never null.
                    case var expr when selectAllChkbox.IsChecked == false:
                        selectAllChkbox.IsChecked = true;
                        break;

                    case null:
                        selectAllChkbox.IsChecked = false;
                        break;

                    default:
                        break;
                }
                break;
            }
        }

        void RefreshLaneDisplaySelection()
        {
            while (true)
            {
                switch (true)
                {
                    // With three items, all selected gives checked, none selected gives unchecked,
                    // and two of three gives null (indeterminate); an empty source matches the
                    // first case and shows checked.
                    case var expr when LaneDisplaySource.All(o => o.IsSelected_Site == true):
                        checkboxSelectAllLaneDisplays.IsChecked = true;
                        break;

                    case var expr when LaneDisplaySource.All(o => o.IsSelected_Site == false):
                        checkboxSelectAllLaneDisplays.IsChecked = false;
                        break;

                    default:
                        checkboxSelectAllLaneDisplays.IsChecked = null;
                        break;
                }
                break;
            }
        }

        void LaneDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshLaneDisplaySelection();
        }

        void checkboxSelectAllLaneDisplays_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllLaneDisplays;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            // After ChangeSelectAllCheckBoxIsChecked the box is true or false, so this becomes
            // select-all or clear-all.
            bool selection = selectAllChkbox.IsChecked == true;

            while (true)
            {
                foreach (var peer in LaneDisplaySource)
                {
                    peer.IsSelected_Site = selection;
                }

                break;
            }

            // Setting the items from code doesn't go through a binding transfer, so SourceUpdated
            // won't fire and the edit is flagged here instead.
            DialogEdited = true;
        }
    }
}
