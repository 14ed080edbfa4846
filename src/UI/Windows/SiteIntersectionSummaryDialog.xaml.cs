/*
 * Lets the user pick which movement classes from report 107's options to use, limited to the
 * classes the given sites include, and commits or rolls back those picks as a whole. Setting Sites
 * builds MovementClassSource, so Sites must be set before the dialog loads. On load the user
 * settings are saved to a temporary file and DialogEdited starts false. Binding updates and
 * select-all clicks set DialogEdited. Apply commits and re-saves the snapshot. When the dialog
 * closes, an OK result commits; any other result reloads the snapshot if edits are pending, and
 * the file is then deleted.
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
using System.Windows.Input;
using System.Xml.Serialization;

namespace AlroVex.SI.UI.Windows
{
    public partial class SiteIntersectionSummaryDialog
    {
        #region DependencyProperty DialogEdited

        /// <summary>
        /// Flags edits not yet committed or rolled back; it enables Apply and decides whether
        /// closing commits or reloads anything.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register(
                                                                                 "DialogEdited",
                                                                                 typeof(bool),
                                                                                 typeof(SiteIntersectionSummaryDialog),
                                                                                 null);

        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }
        #endregion

        #region DependencyProperty Sites

        /// <summary>
        /// Each time a new value is assigned, the callback rebuilds MovementClassSource from it.
        /// </summary>
        public static readonly DependencyProperty SitesProperty = DependencyProperty.Register(
                                                                                "Sites",
                                                                                typeof(IEnumerable<Site>),
                                                                                typeof(SiteIntersectionSummaryDialog),
                                                                                new UIPropertyMetadata(
                                                                                    null,
                                                                                    delegate (
                                                                                        DependencyObject s,
                                                                                        DependencyPropertyChangedEventArgs e) { ((SiteIntersectionSummaryDialog)s).SitesPropertyChanged(e); }));

        public IEnumerable<Site> Sites { get => (IEnumerable<Site>)GetValue(SitesProperty); set => SetValue(SitesProperty, value); }

        #endregion

        #region DependencyProperty MovementClassSource

        /// <summary>
        /// Holds option objects taken from UserSettingsManager.Options_StandardReportMCs, so
        /// checking an item changes the shared settings directly.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register(
                                                                        "MovementClassSource",
                                                                        typeof(ObservableCollection<Options_StandardReportMC>),
                                                                        typeof(SiteIntersectionSummaryDialog),
                                                                        null);

        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }

        #endregion

        #region Temporary file
        /// <summary>
        /// Path of the snapshot that RejectChanges reloads; it is allocated in Loaded and freed in
        /// Closed.
        /// </summary>
        string _tempXMLFilePath;
        #endregion

        #region Construction

        public SiteIntersectionSummaryDialog() {
            InitializeComponent();
        }
        #endregion

        #region MovementClass methods

        private void CreateMCSource()
        {
            // Builds a distinct, ascending set of class numbers from every site, for example sites
            // with {0,2} and {2,5} give 0,2,5.
            var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(
                mc => mc.MC_class))
                                                  .Distinct()
                                                  .OrderBy(i => i);
            // Keeps the settings' own order and drops report-107 options whose class no site
            // includes.
            var mcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 107)
                                         .Where(mc => includedSiteMovementClasses.Contains(
                                                    mc.MC_class));
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcs);

            // Class 0 is selected on every rebuild, and select-all never changes it.
            MovementClassSource.FirstOrDefault(m => m.MC_class == 0).IsSelected = true;
        }

        #endregion

        #region Dependency property changed

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null assignment leaves the previous MovementClassSource in place.
            if (Sites == null)
                return;

            CreateMCSource();
        }
        #endregion

        #region Saving data

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken before any edit, so a cancel can restore the settings as they
            // were when the dialog opened.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets the select-all checkbox to match the selections already loaded.
            RefreshMovementClassesSelection();

            // Starts clean so Apply is disabled until the user changes something.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null result, such as closing the window without OK or Cancel, falls to the default
            // branch and is treated as a cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                {
                    RejectChanges();

                    break;
                }
            }
            // Deleted only after RejectChanges, which may still need to read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
                // Leaves the dialog open when validation fails.
                if(!ValidateChanges())
                    return;

                DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) { DialogResult = false; }
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-saving the snapshot means a later Cancel rolls back only to this applied state,
            // not to the opening state.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = DialogEdited; }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // Only real edits mark the settings modified and raise the change notification.
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            DialogEdited = false;
        }
        private void RejectChanges()
        {
            // Without pending edits the settings already match the snapshot, so nothing is
            // reloaded.
            if (DialogEdited) 
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e) { DialogEdited = true; }

        #endregion

        #region Validation

        private bool ValidateChanges()
        {
            // An empty collection also fails this check, because All returns true for no items.
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show
                (
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error
                );

                return false;
            }
            return true;
        }
        #endregion

        #region Code behind (MVVMX)

        /// <summary>
        /// Moves null to false and false to true, and leaves true unchanged.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (selectAllChkbox.IsChecked == null)
                selectAllChkbox.IsChecked = false;
            else if (selectAllChkbox.IsChecked == false)
                selectAllChkbox.IsChecked = true;
        }
        private void RefreshMovementClassesSelection()
        {
            // The checks run in this order, so an empty collection shows as checked. Mixed
            // selections show the indeterminate state.
            if (MovementClassSource.All(o => o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = true;
            else if (MovementClassSource.All(o => !o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = false;
            else
                checkboxSelectAllMovementClasses.IsChecked = null;
        }

        /// <summary>
        /// Each item click recomputes the header's three-state value from all items.
        /// </summary>
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e) { RefreshMovementClassesSelection(); }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;

            // The three-state toggle moves true to null, null to false and false to true. This call
            // then turns null to false and false to true, so a click from checked clears.
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // Only a fully checked state selects the items; false clears them.
            var isChecked = selectAllChkbox.IsChecked == true;

            // Class 0 is skipped, so clearing all still leaves it selected, and OK still passes
            // validation.
            foreach (var mc in MovementClassSource.Where(mc => mc.MC_class != 0)) 
                mc.IsSelected = isChecked;

            DialogEdited = true;
        }
        #endregion
    }
}
