/*
 * A modal WPF dialog in which the user chooses user-report templates for a set of network sites,
 * with OK, Cancel and Apply over the shared user settings. On load the current settings are
 * written to a temporary file as a snapshot, and DialogEdited is cleared. Binding source updates
 * and select-all clicks set DialogEdited, which enables Apply. Apply marks the settings modified
 * and takes a fresh snapshot. On close, OK keeps the changes, and any other result reloads the
 * snapshot if something was edited; the temporary file is then deleted.
 */
namespace AlroVex.SI.UI.Windows.NetworkWindows
{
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

    /// <summary>
    /// Interaction logic for NetworkSiteUserReportDialog.xaml
    /// </summary>
    public partial class NetworkSiteUserReportDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Snapshot file path, allocated in dialog_Loaded and deleted in dialog_Closed;
        /// RejectChanges reloads settings from it.
        /// </summary>
        private string _tempXMLFilePath;

        /// <summary>
        /// Set when the user changes anything since the last snapshot; it is the CanExecute
        /// condition for Apply.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(Boolean), typeof(NetworkSiteUserReportDialog));
        /// <summary>
        /// The change callback fills TemplateSource once a non-null value is assigned, so
        /// NetworkSites must be set before the dialog loads.
        /// </summary>
        public static readonly DependencyProperty NetworkSitesProperty = DependencyProperty.Register("NetworkSites", typeof(IEnumerable<NetworkSite>), typeof(NetworkSiteUserReportDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkSiteUserReportDialog)s).NetworkSitesPropertyChanged(e)));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_UserReportMC>), typeof(NetworkSiteUserReportDialog));
        public static readonly DependencyProperty TemplateSourceProperty = DependencyProperty.Register("TemplateSource", typeof(ObservableCollection<Data.UserReportTemplate>), typeof(NetworkSiteUserReportDialog));

        public NetworkSiteUserReportDialog() : base()
        {
            InitializeComponent();
        }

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

        public ObservableCollection<Options_UserReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_UserReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public ObservableCollection<Data.UserReportTemplate> TemplateSource
        {
            get { return (ObservableCollection<Data.UserReportTemplate>)GetValue(TemplateSourceProperty); }
            set { SetValue(TemplateSourceProperty, value); }
        }

        private void CreateMCSource()
        {
            // Distinct movement class numbers across all sites, in ascending order. The query is
            // deferred, so it is re-run for each option tested by Contains below.
            IEnumerable<int> includedNetworkMovementClasses = NetworkSites.SelectMany(s => s.Site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);
            // Keeps only the options with UserReportOptionID 5 whose MC_class occurs in at least
            // one site.
            IEnumerable<Options_UserReportMC> mcsource = UserSettingsManager.Options_UserReportMCs.Where(mc => mc.UserReportOptionID == 5).Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class));
            MovementClassSource = new ObservableCollection<Options_UserReportMC>(mcsource);
        }

        private void CreateTemplateSource()
        {
            // Binds to the manager's shared collection itself, so IsSelected changes act directly
            // on that collection.
            TemplateSource = UserReportTemplateManager.Instance.DataContainer.SiteUserReportTemplateObservableCollection;
        }

        private void NetworkSitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null assignment leaves the previous TemplateSource in place.
            if (NetworkSites == null)
            {
                return;
            }

            CreateTemplateSource();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // The snapshot is taken before any edit, so Cancel can restore the state as it was
            // when the dialog opened.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Needs a non-null TemplateSource, which is set only through NetworkSites.
            RefreshTemplatesSelection();

            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null DialogResult, as when the window is closed without OK or Cancel, falls to the
            // default case and rejects.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }

            // Deleted only after RejectChanges, which may still read the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On failure DialogResult stays unset, so the dialog remains open.
            if (!ValidateChanges())
            {
                return;
            }

            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // AcceptChanges clears DialogEdited, which disables Apply again. Re-saving makes a
            // later Cancel undo only the edits made after this Apply.
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // Only flags the settings as modified; nothing is written to the user file here.
                UserSettingsManager.UserSetting.IsModified = true;
            }

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Skipped when nothing was edited, which avoids reading the file needlessly.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // An empty TemplateSource also fails, because Any returns false.
            if (!(TemplateSource.Any(t => t.IsSelected)))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps false to true and null to false, and leaves true unchanged. After this,
            // IsChecked is never null.
            switch (selectAllChkbox.IsChecked)
            {
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
            }
        }

        private void RefreshTemplatesSelection()
        {
            // Three-state summary: all templates selected gives checked, none selected gives
            // unchecked, and a mix gives null. An empty collection counts as all selected and
            // shows checked.
            switch (TemplateSource.All(o => o.IsSelected))
            {
                case true:
                    checkboxSelectAllTemplates.IsChecked = true;
                    break;
                default:
                    switch (TemplateSource.All(o => !o.IsSelected))
                    {
                        case true:
                            checkboxSelectAllTemplates.IsChecked = false;
                            break;
                        default:
                            checkboxSelectAllTemplates.IsChecked = null;
                            break;
                    }
                    break;
            }
        }

        private void TemplateCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshTemplatesSelection();
        }

        private void checkboxSelectAllTemplates_Click(object sender, RoutedEventArgs e)
        {
            CheckBox selectAllChkbox = checkboxSelectAllTemplates;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            switch (selectAllChkbox.IsChecked)
            {
                case true:
                    foreach (var input in TemplateSource)
                    {
                        input.IsSelected = true;
                    }

                    // Set explicitly because selection changed from code does not come through a
                    // binding, so SourceUpdated does not mark the dialog edited.
                    DialogEdited = true;
                    break;
                // Reached only for false, since the helper has already replaced null.
                default:
                    foreach (var input in TemplateSource)
                    {
                        input.IsSelected = false;
                    }

                    DialogEdited = true;
                    break;
            }
        }
    }
}
