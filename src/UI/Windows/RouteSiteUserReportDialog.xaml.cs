/*
 * A dialog for choosing which report templates and movement classes go into a site user report for
 * a set of route network sites, with changes to user settings that can be undone. Setting
 * RouteNetworkSites builds the movement class list and links the template list. On load, the
 * current user settings are written to a transitory temp file. Binding updates and select-all
 * clicks raise DialogEdited. On close, an OK result marks the settings modified; any other result
 * reloads the temp file if anything was edited. The temp file is then deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
    public partial class RouteSiteUserReportDialog {
        #region SI.RoutesWindow.RouteSites.RouteSiteUserReportDialog
        /// <summary>
        /// Tracks whether anything changed since load or the last Apply. It enables Apply and
        /// decides whether RejectChanges reloads the saved settings. Registered without metadata,
        /// so it starts false.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteSiteUserReportDialog), null);

        public bool DialogEdited {
            get { return (bool)GetValue(DialogEditedProperty);  }
            set { SetValue(DialogEditedProperty, value); }
        }

        // Addition to the code behind of RouteSiteUserReportDialog to populate it with data from a route network intersections list

        public static DependencyProperty RouteNetworkSitesProperty = DependencyProperty.Register("Sites",
            typeof(IEnumerable<AlroVex.SI.Data.RouteNwSite>), typeof(RouteSiteUserReportDialog),
            new UIPropertyMetadata(null, (s, e) => ((RouteSiteUserReportDialog)s).RouteNetworkSitesPropertyChanged(e)));

        /// <summary>
        /// Registered under the name "Sites". Each assignment runs
        /// RouteNetworkSitesPropertyChanged, which rebuilds both lists only for a non-null value.
        /// </summary>
        public IEnumerable<AlroVex.SI.Data.RouteNwSite> RouteNetworkSites {
            get { return (IEnumerable<AlroVex.SI.Data.RouteNwSite>)GetValue(RouteNetworkSitesProperty); }
            set { SetValue(RouteNetworkSitesProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register(
            "MovementClassSource", typeof(ObservableCollection<Options_UserReportMC>), typeof(RouteSiteUserReportDialog), null);
        /// <summary>
        /// Holds the same option objects as UserSettingsManager.Options_UserReportMCs, not copies.
        /// Toggling IsSelected therefore edits the live user settings, which is why cancelling has
        /// to reload them from the temp file.
        /// </summary>
        public ObservableCollection<Options_UserReportMC> MovementClassSource {
            get { return (ObservableCollection<Options_UserReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public static readonly DependencyProperty TemplateSourceProperty = DependencyProperty.Register(
            "TemplateSource", typeof(ObservableCollection<AlroVex.SI.UI.Data.UserReportTemplate>), typeof(RouteSiteUserReportDialog), null);
        public ObservableCollection<AlroVex.SI.UI.Data.UserReportTemplate> TemplateSource {
            get { return (ObservableCollection<AlroVex.SI.UI.Data.UserReportTemplate>)GetValue(TemplateSourceProperty); }
            set { SetValue(TemplateSourceProperty, value); }
        }

        public RouteSiteUserReportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filters the presented Movement Class list to only those movement classes
        /// that are present in the sites
        /// </summary>
        private void CreateMCSource()
        {
            // Collects every movement class used by any site, for example {3,1} and {1,2} give
            // 1,2,3. The order has no effect on the filter below, which only calls Contains.
            var includedSiteMovementClasses = RouteNetworkSites.SelectMany(s => s.NetworkSite.Site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class))
                .Distinct().OrderBy(i => i);
            // Keeps settings entries for option ID 6 whose class occurs in the sites, in the
            // settings list's own order. A class found in the sites but absent from the settings
            // is simply not shown.
            var source = from mc in AlroVex.SI.UI.Classes.UserSettingsManager.Options_UserReportMCs
                         where mc.UserReportOptionID == 6 // Site user report
                         where includedSiteMovementClasses.Contains(mc.MC_class)
                         select mc;
            this.MovementClassSource = new ObservableCollection<Options_UserReportMC>(source);
        }

        /// <summary>
        /// Uses the site user report templates
        /// </summary>
        private void CreateTemplateSource()
        {
            // Links to the manager's shared collection rather than a filtered copy, so select-all
            // changes the stored templates in place.
            TemplateSource = AlroVex.SI.UI.Classes.UserReportTemplateManager.Instance.DataContainer.SiteUserReportTemplateObservableCollection;
        }

        private void RouteNetworkSitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // dialog_Loaded enumerates both sources, so a non-null RouteNetworkSites must be set
            // before the dialog loads. Otherwise TemplateSource is still null and the refresh
            // calls throw.
            if (RouteNetworkSites != null)
            {
                CreateMCSource();
                CreateTemplateSource();
            }
        }

        private string _tempXMLFilePath;

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Save the current User Settings to a transitory temp file. This enables RejectChanges to reverse 
            // any user changes made in the dialog, should the user cancel the dialog
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // This snapshot has to exist before any edit. RejectChanges reloads it, and
            // dialog_Closed deletes it.
            AlroVex.SI.UI.Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshTemplatesSelection();
            RefreshMovementClassesSelection();
            // Starts the session unedited whatever happened while the header checkboxes were being
            // initialised.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // DialogResult is nullable. Closing from the title bar leaves it null, which falls to
            // default and rejects like Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }
            // Deleted only after AcceptChanges or RejectChanges, because RejectChanges may still
            // need to read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Save changes but keep dialog open
            AcceptChanges();
            // Takes a new snapshot, so a later Cancel rolls back only to the applied state, not
            // the state at opening.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            // Flags the settings as modified on every accept, even when nothing was edited.
            // Clearing DialogEdited disables Apply again.
            UserSettingsManager.UserSetting.IsModified = true;
            if (DialogEdited)
            {
                DialogEdited = false;
            }
        }

        private void RejectChanges()
        {
            // An unedited cancel skips the reload and leaves the settings exactly as they are.
            if (DialogEdited)
            {
                //Retrieves the initial data saved in the transient file.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised only for bindings that push a control value back to their source. Any such
            // write counts as an edit.
            DialogEdited = true;
        }

        #region Template and Movement class lists

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps the state the checkbox reaches after its own toggle: null becomes false, false
            // becomes true, and true stays. A header never rests indeterminate after a user click.
            switch (selectAllChkbox.IsChecked)
            {
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        private void RefreshTemplatesSelection()
        {
            // Shows the list state in the header: for example, two of three templates selected
            // gives null (indeterminate). An empty list satisfies All and shows as checked.
            if (TemplateSource.All(o => o.IsSelected))
            {
                checkboxSelectAllTemplates.IsChecked = true;
            }
            else if (TemplateSource.All(o => !o.IsSelected))
            {
                checkboxSelectAllTemplates.IsChecked = false;
            }
            else
            {
                checkboxSelectAllTemplates.IsChecked = null;
            }
        }

        private void TemplateCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Only updates the header. The edit flag is not set here.
            RefreshTemplatesSelection();
        }

        private void checkboxSelectAllTemplates_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllTemplates;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            // After ChangeSelectAllCheckBoxIsChecked the state is never null, so every non-true
            // state clears all templates.
            bool isChecked = false;
            switch (selectAllChkbox.IsChecked)
            {
                case true:
                    isChecked = true;
                    break;
                case false:
                    break;
                default:
                    break;
            }

            foreach (var template in TemplateSource)
            {
                template.IsSelected = isChecked;
            }
            // Set directly, because changing IsSelected from code is a source-side change and does
            // not raise SourceUpdated.
            DialogEdited = true;
        }

        private void RefreshMovementClassesSelection()
        {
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
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Only updates the header, as for templates.
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            // Same mapping as for templates: only a true header selects every movement class, and
            // anything else clears them.
            bool isChecked = false;
            switch (selectAllChkbox.IsChecked)
            {
                case true:
                    isChecked = true;
                    break;
                case false:
                    break;
                default:
                    break;
            }

            foreach (var movementClass in MovementClassSource)
            {
                movementClass.IsSelected = isChecked;
            }
            // Set by hand for the same reason as for templates: code-side changes to IsSelected
            // raise no SourceUpdated.
            DialogEdited = true;
        }

        #endregion
        #endregion
    }
}
