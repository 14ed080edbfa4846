/*
 * Lets the user choose which movement displays and movement classes are shown for a set of sites,
 * working directly on the shared objects held by UserSettingsManager. On Loaded the current
 * settings are saved to a temporary file as a restore point; binding updates and the select-all
 * handlers set DialogEdited. Apply marks the settings modified and re-saves the restore point, OK
 * does the same after checking that something is selected in each list, and any other close
 * reloads the restore point if edits were made. The temporary file is deleted when the dialog
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

using dlg = AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class SiteMovementDisplaysDialog : dlg.GeneralPurposeModelDialog
    {
        #region Dependency properties

        /// <summary>
        /// True once any selection has changed since the last load, apply or reject; it enables
        /// Apply and decides whether accept or reject do any work. Registered without metadata, so
        /// it starts as false.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty;
        public bool DialogEdited
        {
            get { return (bool)this.GetValue(DialogEditedProperty); }
            set { this.SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// Setting this to a non-null value rebuilds MovementClassSource, so it should be set
        /// before Loaded, which reads that collection.
        /// </summary>
        public static readonly DependencyProperty SitesProperty;
        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)this.GetValue(SitesProperty); }
            set { this.SetValue(SitesProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty;
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)this.GetValue(MovementClassSourceProperty); }
            set { this.SetValue(MovementClassSourceProperty, value); }
        }

        public static readonly DependencyProperty AllMovementClassNamesProperty;
        public ObservableCollection<string> AllMovementClassNames
        {
            get { return (ObservableCollection<string>)this.GetValue(AllMovementClassNamesProperty); }
            set { this.SetValue(AllMovementClassNamesProperty, value); }
        }

        /// <summary>
        /// Re-read from UserSettingsManager on each access and raises no change notification,
        /// unlike the dependency properties above.
        /// </summary>
        public IEnumerable<Options_MovementDisplay> MovementDisplaySource => UserSettingsManager.SortedOptions_MovementDisplays_visible;

        #endregion

        static SiteMovementDisplaysDialog()
        {
            SiteMovementDisplaysDialog.DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(Boolean), typeof(SiteMovementDisplaysDialog));

            // Only Sites gets a change callback; the other properties are plain storage for
            // bindings.
            SiteMovementDisplaysDialog.SitesProperty = DependencyProperty.Register("Sites",
                                                                typeof(IEnumerable<Site>),
                                                                typeof(SiteMovementDisplaysDialog),
                                                                new UIPropertyMetadata(null,
                                                                    new PropertyChangedCallback((s, e) => ((SiteMovementDisplaysDialog)s).SitesPropertyChanged(e))));

            SiteMovementDisplaysDialog.MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource",
                typeof(ObservableCollection<Options_StandardReportMC>),
                typeof(SiteMovementDisplaysDialog));

            SiteMovementDisplaysDialog.AllMovementClassNamesProperty = DependencyProperty.Register("AllMovementClassNames",
                typeof(ObservableCollection<string>),
                typeof(SiteMovementDisplaysDialog));
        }

        /// <summary>
        /// Restore point for the settings: written on Loaded and on Apply, read by RejectChanges
        /// and deleted on Closed.
        /// </summary>
        private string _tempXMLFilePath;

        public SiteMovementDisplaysDialog()
        {
            InitializeComponent();
        }

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Setting Sites back to null leaves the previous MovementClassSource in place.
            if (Sites != null)
            {
                CreateMCSource();
            }
        }

        private void CreateMCSource()
        {
            // Gathers every movement class used by any of the sites, without duplicates; for sites
            // with classes {3,1} and {1,5} this yields 1, 3, 5.
            IEnumerable<int> includedSiteMovementClasses =
                Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class))
                    .Distinct().OrderBy(i => i);

            // Keeps the report 105 entries whose class is in that set, in the order
            // UserSettingsManager holds them; the query is lazy and only runs when the collection
            // below copies it.
            IEnumerable<Options_StandardReportMC> mCsForSites =
                UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 105)
                    .Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));

            this.MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mCsForSites);
        }

        /// <summary>
        /// Save copy of the settings file and set up dialog checkboxes based on current user settings
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be taken before any edit, because RejectChanges restores exactly
            // this file.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            this.RefreshMovementDisplaySelection();
            this.RefreshMovementClassesSelection();

            // Clears the flag after the checkboxes are set, in case setting them up raised edits.
            this.DialogEdited = false;
        }

        /// <summary>
        /// Depending on close button clicked, either accept changes, or revert back to user settings file
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is nullable, so a close without OK or Cancel, where it stays null, also
            // takes the reject path.
            if (this.DialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Validate the selections and close the window
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On failed validation DialogResult stays unset and the dialog remains open with the
            // error shown.
            if (ValidateChanges())
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Cancel the changes and close window
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Apply the changes and update the saved copy of the settings
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.AcceptChanges();

            // Moves the restore point to the applied state, so a later Cancel reverts only edits
            // made after Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Only enable Apply button if the dialog has been edited
        /// </summary>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DialogEdited;
        }

        // Attempt to save the changes to the user settings
        private void AcceptChanges()
        {
            // Only an edited dialog marks the settings modified and notifies listeners, so OK with
            // no changes leaves IsModified untouched.
            if (this.DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            this.DialogEdited = false;
        }

        // Reset the user settings from the save point
        private void RejectChanges()
        {
            // Skipping the reload when nothing changed avoids rereading the file; after Apply the
            // flag is false, so Cancel then keeps the applied state.
            if (DialogEdited == true)
            {
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            this.DialogEdited = false;
        }

        /// <summary>
        /// Any update of the setting values by the dialog sets the changed flag
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            this.DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // Each loop body returns on its first pass, so each loop acts as a single check. All
            // is true on an empty sequence, so an empty list fails validation just as a list with
            // nothing selected does.
            while (this.MovementDisplaySource.All(md => md.IsSelected_Site == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Both checks show the same message resources, so the message does not say which list
            // has no selection.
            while (this.MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            //if all is good:
            return true;
        }

        #region movement display checkbox functionality

        /// <summary>
        /// Fixes the state the select-all box ends up in after a click: indeterminate (null)
        /// becomes unchecked and unchecked becomes checked, while checked is left as is.
        /// </summary>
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

        private void RefreshMovementDisplaySelection()
        {
            // An empty source satisfies the first All, so the select-all box shows checked when
            // there are no displays.
            if (this.MovementDisplaySource.All(o => o.IsSelected_Site == true))
            {
                this.checkboxSelectAllMovementDisplays.IsChecked = true;
            }
            else if (this.MovementDisplaySource.All(o => o.IsSelected_Site == false))
            {
                this.checkboxSelectAllMovementDisplays.IsChecked = false;
            }
            else
            {
                this.checkboxSelectAllMovementDisplays.IsChecked = null;
            }
        }

        private void MovementDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshMovementDisplaySelection();
        }

        private void checkboxSelectAllMovementDisplays_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = this.checkboxSelectAllMovementDisplays;
            ChangeSelectAllCheckBoxIsChecked(checkBox);

            // Only a fully checked box selects every item; unchecked clears them all.
            bool isSelected = checkBox.IsChecked == true;
            foreach (Options_MovementDisplay md in this.MovementDisplaySource)
            {
                md.IsSelected_Site = isSelected;
            }

            // The items are assigned in code rather than through a binding, so no SourceUpdated
            // marks the dialog edited and the flag is set here instead.
            DialogEdited = true;
        }

        #endregion

        #region movement class checkbox functionality

        private void RefreshMovementClassesSelection()
        {
            // Every branch ends in break, so the loop body runs exactly once; it mirrors
            // RefreshMovementDisplaySelection, including showing checked for an empty source.
            while (true)
            {
                if (this.MovementClassSource.All(o => o.IsSelected == true))
                {
                    this.checkboxSelectAllMovementClasses.IsChecked = true;
                    break;
                }
                else if (this.MovementClassSource.All(o => o.IsSelected == false))
                {
                    this.checkboxSelectAllMovementClasses.IsChecked = false;
                    break;
                }
                else
                {
                    this.checkboxSelectAllMovementClasses.IsChecked = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the select-all box in step after a single class checkbox is toggled.
        /// </summary>
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = this.checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(checkBox);

            bool isSelected = checkBox.IsChecked == true;
            foreach (Options_StandardReportMC mc in this.MovementClassSource)
            {
                mc.IsSelected = isSelected;
            }

            // Set here for the same reason as the movement display select-all: direct assignment
            // raises no SourceUpdated.
            DialogEdited = true;
        }

        #endregion
    }
}
