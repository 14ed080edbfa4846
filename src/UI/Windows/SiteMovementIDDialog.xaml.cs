/*
 * Runs a modal dialog where the user picks movement classes for a set of sites and can cancel back
 * to the settings as they were. Assigning Sites builds MovementClassSource from the user-settings
 * options, and the checkboxes edit those option objects directly. On load the current user
 * settings are snapshotted to a temp file. Binding updates and select-all clicks set DialogEdited.
 * Closing either flags the settings as modified or reloads them from the snapshot, and then
 * deletes the temp file.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;

using Serilog;
using Serilog.Extensions.Logging;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for SiteMovementIDDialog.xaml
    /// </summary>
    public partial class SiteMovementIDDialog : GeneralPurposeModelDialog
    {
 
        /// <summary>
        /// DialogEdited is cleared on load, accept and reject. It enables Apply and decides whether
        /// accepting flags the settings modified or rejecting reloads them.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = 
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SiteMovementIDDialog), null);
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }
        /// <summary>
        /// The change callback rebuilds MovementClassSource. Setting Sites to null leaves the
        /// previous source in place.
        /// </summary>
        public static readonly DependencyProperty SitesProperty =
            DependencyProperty.Register("Sites", typeof(System.Collections.Generic.IEnumerable<Site>), typeof(SiteMovementIDDialog), 
                new UIPropertyMetadata(null, new PropertyChangedCallback((DependencyObject s, DependencyPropertyChangedEventArgs e) => { ((SiteMovementIDDialog)s).SitesPropertyChanged(e); })));
        public System.Collections.Generic.IEnumerable<Site> Sites
        {
            get { return (System.Collections.Generic.IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>), typeof(SiteMovementIDDialog), null);
        public System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }
        /// <summary>
        /// Gathers the distinct MC_class values from every site's IncludedMovementClassesWithAllMC,
        /// then keeps the report-124 options whose class is in that set. For example, sites with
        /// classes {2,5} and {5,7} give {2,5,7}, so an option with class 9 is dropped. The new
        /// collection holds the same option objects, so selecting them changes the user settings
        /// themselves.
        /// </summary>
        private void CreateMCSource()
        {
            var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);
            var temp = Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 124 && includedSiteMovementClasses.Contains(mc.MC_class));
            MovementClassSource = new System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>(temp);
        }

        public SiteMovementIDDialog()
        {
            InitializeComponent();
        }
        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Sites != null)
                CreateMCSource();
        }
        /// <summary>
        /// The snapshot must be written before any edit, because RejectChanges restores from it.
        /// The select-all box is then synced to the selections already stored.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = Classes.TempFilesManager.AllocateTransitoryTempFile();
            Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshMovementClassesSelection();
            DialogEdited = false;
        }
        private string _tempXMLFilePath; 

        /// <summary>
        /// DialogResult is nullable, so a close without OK or Cancel setting it takes the reject
        /// path. The temp file is deleted only after RejectChanges has had a chance to read it.
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {           
            switch(DialogResult)
            {
                case true:  AcceptChanges(); break;
                case false: RejectChanges(); break;
                default:    RejectChanges(); break;
            }
            Classes.TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        /// <summary>
        /// Setting DialogResult closes the window, which runs dialog_Closed. A failed validation
        /// leaves the dialog open.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges()) DialogResult = true;
        }
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// Re-snapshotting after accepting means a later Cancel reverts only to the state at this
        /// Apply, not to the state at load.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges(); 
            Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }
        /// <summary>
        /// Nothing is written to disk here. The settings are only flagged through IsModified.
        /// </summary>
        private void AcceptChanges()
        {
            if(DialogEdited)
                Classes.UserSettingsManager.UserSetting.IsModified = true;

            DialogEdited = false;
        }
        /// <summary>
        /// An unedited dialog skips the reload, since the settings still match the snapshot.
        /// </summary>
        private void RejectChanges()
        {
            if (DialogEdited)
                Classes.UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            
            DialogEdited = false;
        }
        /// <summary>
        /// Any binding that pushes a control value back to its source marks the dialog edited.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }
        /// <summary>
        /// An empty MovementClassSource also fails, because All is true for an empty sequence.
        /// </summary>
        private bool ValidateChanges()
        {
            if (this.MovementClassSource.All(mc => !mc.IsSelected))
            {
                System.Windows.MessageBox.Show(this.TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                               this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                               MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = this.checkboxSelectAllMovementClasses;
            // For example, a partial selection (null) is advanced by the click to false, the
            // helper turns that into true, and every class gets selected.
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            bool targetCheckboxState = false;
            if (selectAllChkbox.IsChecked == true)
                targetCheckboxState = true;

            foreach (var mc in this.MovementClassSource)
                mc.IsSelected = targetCheckboxState;
            // Item flags are changed in code rather than through bindings, so the edit is recorded
            // explicitly.
            DialogEdited = true;
        }
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // The click has already advanced the three-state box (false to true, true to null, null to false): null (was checked) clears all, the others select all
            if (selectAllChkbox.IsChecked == null)
                selectAllChkbox.IsChecked = false;
            else
                selectAllChkbox.IsChecked = true;
        }
        /// <summary>
        /// Maps the item selections onto the three-state box: none selected gives false, all
        /// selected gives true, and a mix gives null. An empty source gives false.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (this.MovementClassSource.All(o => !o.IsSelected))
            {
                this.checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else if (this.MovementClassSource.All(o => o.IsSelected))
            {
                this.checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else
            {
                this.checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }
    }
}
