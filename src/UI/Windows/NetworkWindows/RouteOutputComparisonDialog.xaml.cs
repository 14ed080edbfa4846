/*
 * A dialog for choosing two routes to compare, each taken from a network of either the currently
 * open project or another project file, which it checks before closing with a true result.
 * Selections cascade through change callbacks: a source option sets ProjectA or ProjectB, a
 * project picks its first output-compatible network and refreshes HasIncompatibleNetworks, and a
 * network picks its first route that differs from the other side's route. Another project file is
 * copied to a transitory temp file and opened from there. Each side keeps its own database, picked
 * path and temp path in fields, and OnClosed releases them unless the accepted result still uses
 * that side's project. The "same as A" checkbox binds ProjectB to ProjectA until it is unchecked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for RouteOutputComparisonDialog.xaml
    /// </summary>
    public partial class RouteOutputComparisonDialog : GeneralPurposeModelDialog
    {
        public static readonly DependencyProperty ProjectProperty;
        public static readonly DependencyProperty ProjectAProperty;
        public static readonly DependencyProperty ProjectBProperty;
        public static DependencyProperty ProjectASourceOptionsProperty;
        public static DependencyProperty ProjectBSourceOptionsProperty;
        public static readonly DependencyProperty NetworkAProperty;
        public static readonly DependencyProperty NetworkBProperty;
        public static readonly DependencyProperty RouteAProperty;
        public static readonly DependencyProperty RouteBProperty;
        public static readonly DependencyProperty HasIncompatibleNetworksProperty;
        /// <summary>
        /// The database, the path the user picked and the temp copy it was opened from belong
        /// together. OpenOtherProjectDB sets all three, CloseOtherProjectDB disposes the database
        /// and deletes the temp file, and OnClosed releases whatever is still held.
        /// </summary>
        private SIProjectDB _otherProjectDB_A;
        private string _otherProjectFile_A;
        private string _tempFileName_A;
        /// <summary>
        /// The B side mirrors the three A fields and is managed by the same two methods through ref
        /// parameters.
        /// </summary>
        private SIProjectDB _otherProjectDB_B;
        private string _otherProjectFile_B;
        private string _tempFileName_B;

        /// <summary>
        /// Change callbacks forward to instance methods, so setting Project, a source option,
        /// ProjectA/B or NetworkA/B drives the next step of the selection chain. RouteA/B and
        /// HasIncompatibleNetworks have no callbacks and end the chain.
        /// </summary>
        static RouteOutputComparisonDialog()
        {
            ProjectProperty = DependencyProperty.Register("Project", typeof(Project), typeof(RouteOutputComparisonDialog),
                new UIPropertyMetadata(null, (s, e) => ((RouteOutputComparisonDialog)s).ProjectPropertyChanged(e)));
            ProjectAProperty = DependencyProperty.Register("ProjectA", typeof(Project), typeof(RouteOutputComparisonDialog),
                new UIPropertyMetadata(null, (s, e) => ((RouteOutputComparisonDialog)s).ProjectAPropertyChanged(e)));
            ProjectBProperty = DependencyProperty.Register("ProjectB", typeof(Project), typeof(RouteOutputComparisonDialog),
                new UIPropertyMetadata(null, (s, e) => ((RouteOutputComparisonDialog)s).ProjectBPropertyChanged(e)));
            // The source options are stored as int with a default of 0 and cast to
            // enumSIUIDataComparisonProjectSourceOptions in the callbacks. A value that matches
            // neither switch case leaves the project unchanged.
            ProjectASourceOptionsProperty = DependencyProperty.Register("ProjectASourceOptions", typeof(int), typeof(RouteOutputComparisonDialog),
                new PropertyMetadata(0, (s, e) => ((RouteOutputComparisonDialog)s).ProjectASourceOptionsPropertyChanged(e)));
            ProjectBSourceOptionsProperty = DependencyProperty.Register("ProjectBSourceOptions", typeof(int), typeof(RouteOutputComparisonDialog),
                new PropertyMetadata(0, (s, e) => ((RouteOutputComparisonDialog)s).ProjectBSourceOptionsPropertyChanged(e)));
            NetworkAProperty = DependencyProperty.Register("NetworkA", typeof(Network), typeof(RouteOutputComparisonDialog),
                new UIPropertyMetadata(null, (s, e) => ((RouteOutputComparisonDialog)s).NetworkAPropertyChanged(e)));
            NetworkBProperty = DependencyProperty.Register("NetworkB", typeof(Network), typeof(RouteOutputComparisonDialog),
                new UIPropertyMetadata(null, (s, e) => ((RouteOutputComparisonDialog)s).NetworkBPropertyChanged(e)));
            RouteAProperty = DependencyProperty.Register("RouteA", typeof(Route), typeof(RouteOutputComparisonDialog), new UIPropertyMetadata(null, null));
            RouteBProperty = DependencyProperty.Register("RouteB", typeof(Route), typeof(RouteOutputComparisonDialog), new UIPropertyMetadata(null, null));
            HasIncompatibleNetworksProperty = DependencyProperty.Register("HasIncompatibleNetworks", typeof(bool), typeof(RouteOutputComparisonDialog));
        }

        public Project Project
        {
            get => (Project)GetValue(ProjectProperty);
            set => SetValue(ProjectProperty, value);
        }

        public Project ProjectA
        {
            get => (Project)GetValue(ProjectAProperty);
            set => SetValue(ProjectAProperty, value);
        }

        public Project ProjectB
        {
            get => (Project)GetValue(ProjectBProperty);
            set => SetValue(ProjectBProperty, value);
        }

        /// <summary>
        /// Whether the current project or another project should be used as Project A, the first source of route output data
        /// </summary>
        public int ProjectASourceOptions
        {
            get => (int)GetValue(ProjectASourceOptionsProperty);
            set => SetValue(ProjectASourceOptionsProperty, value);
        }

        /// <summary>
        /// Whether the current project or another project should be used as Project B, the second source of route output data
        /// </summary>
        public int ProjectBSourceOptions
        {
            get => (int)GetValue(ProjectBSourceOptionsProperty);
            set => SetValue(ProjectBSourceOptionsProperty, value);
        }

        public Network NetworkA
        {
            get => (Network)GetValue(NetworkAProperty);
            set => SetValue(NetworkAProperty, value);
        }

        public Network NetworkB
        {
            get => (Network)GetValue(NetworkBProperty);
            set => SetValue(NetworkBProperty, value);
        }

        public Route RouteA
        {
            get => (Route)GetValue(RouteAProperty);
            set => SetValue(RouteAProperty, value);
        }

        public Route RouteB
        {
            get => (Route)GetValue(RouteBProperty);
            set => SetValue(RouteBProperty, value);
        }

        /// <summary>
        /// Indicates whether the route output comparison will have incompatible networks
        /// </summary>
        public bool HasIncompatibleNetworks
        {
            get => (bool)GetValue(HasIncompatibleNetworksProperty);
            set => SetValue(HasIncompatibleNetworksProperty, value);
        }

        /// <summary>
        /// Both sides start on OtherProject. Project is still null here, so if a callback runs it
        /// opens no file browser and only sets ProjectA and ProjectB to null.
        /// </summary>
        public RouteOutputComparisonDialog()
        {
            InitializeComponent();
            ProjectASourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject;
            ProjectBSourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject;
        }

        /// <summary>
        /// Only the first assignment, when the old value is null, is handled. If any network of the
        /// new project holds at least one route, the current-project radio buttons are enabled and
        /// both sides switch to CurrentProject. Through the source option callbacks, that sets
        /// ProjectA and ProjectB to Project.
        /// </summary>
        private void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == null)
            {
                if (Project == null) return;

                if (Project.AllNetworks.Any(n => n.Routes.Any()))
                {
                    radioBtnProjectACurrentProject.IsEnabled = true;
                    ProjectASourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject;
                    radioBtnProjectBCurrentProject.IsEnabled = true;
                    ProjectBSourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject;
                }
            }
        }

        /// <summary>
        /// Maps the A source option to ProjectA, either the open project or the current project of
        /// the other database for side A.
        /// </summary>
        private void ProjectASourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch ((enumSIUIDataComparisonProjectSourceOptions)ProjectASourceOptions)
            {
                case enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                {
                    ProjectA = Project;
                    return;
                }

                case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                {
                    // The browser opens only when a Project exists, the dialog has no result yet,
                    // and side A has no database loaded. Switching back to OtherProject therefore
                    // reuses the file already opened. If the user cancels, ProjectA becomes null.
                    if (Project != null && DialogResult == null && _otherProjectDB_A == null) OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
                    ProjectA = _otherProjectDB_A == null ? null : _otherProjectDB_A.CurrentProject;
                    return;
                }
            }
        }

        /// <summary>
        /// Same mapping as for side A, but for ProjectB with the B fields.
        /// </summary>
        private void ProjectBSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch ((enumSIUIDataComparisonProjectSourceOptions)ProjectBSourceOptions)
            {
                case enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                {
                    ProjectB = Project;
                    return;
                }

                case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                {
                    if (Project != null && DialogResult == null && _otherProjectDB_B == null) OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
                    ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
                    return;
                }
            }
        }

        /// <summary>
        /// Any earlier binding is cleared first. ProjectB then follows every later change of
        /// ProjectA, and each change runs ProjectBPropertyChanged as well.
        /// </summary>
        private void checkBoxProjectBSameAsA_Checked(object sender, RoutedEventArgs e)
        {
            BindingOperations.ClearBinding(this, ProjectBProperty);
            Binding b = new Binding("ProjectA") { Source = this };
            SetBinding(ProjectBProperty, b);
        }

        /// <summary>
        /// Drops the binding and restores ProjectB from the B source option: either Project or the
        /// project of B's already opened database, which is null if none was opened. No file
        /// browser is shown here.
        /// </summary>
        private void checkBoxProjectBSameAsA_Unchecked(object sender, RoutedEventArgs e)
        {
            switch ((enumSIUIDataComparisonProjectSourceOptions)ProjectBSourceOptions)
            {
                case enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                {
                    BindingOperations.ClearBinding(this, ProjectBProperty);
                    ProjectB = Project;
                    break;
                }

                case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                {
                    BindingOperations.ClearBinding(this, ProjectBProperty);
                    ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
                    break;
                }
            }
        }

        /// <summary>
        /// Picks the first entry of SortedOutputCompatibleNetworks, or null if there is none, and
        /// setting NetworkA then chooses RouteA. When ProjectA becomes null, NetworkA, RouteA and
        /// the incompatibility flag keep their earlier values.
        /// </summary>
        private void ProjectAPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ProjectA != null)
            {
                NetworkA = ProjectA.SortedOutputCompatibleNetworks.FirstOrDefault();
                UpdateHasIncompatibleNetworks();
            }
        }

        private void ProjectBPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ProjectB != null)
            {
                NetworkB = ProjectB.SortedOutputCompatibleNetworks.FirstOrDefault();
                UpdateHasIncompatibleNetworks();
            }
        }

        /// <summary>
        /// The first route in SortedRoutes that is not RouteB becomes the default, so a route is
        /// not compared with itself. For example, with routes R1 and R2 and RouteB already R1,
        /// RouteA becomes R2. If the only route is RouteB, RouteA becomes null.
        /// </summary>
        private void NetworkAPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (NetworkA != null)
            {
                RouteA = NetworkA.SortedRoutes.FirstOrDefault(r => r != RouteB);
            }
        }

        /// <summary>
        /// Mirror of the A side: it skips RouteA, which may already hold the route the A callback
        /// chose.
        /// </summary>
        private void NetworkBPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (NetworkB != null)
            {
                RouteB = NetworkB.SortedRoutes.FirstOrDefault(r => r != RouteA);
            }
        }

        /// <summary>
        /// The flag is true when either project has any network whose IsOutputDataCompatible is
        /// false. While either project is null, the previous value is kept.
        /// </summary>
        private void UpdateHasIncompatibleNetworks()
        {
            if (ProjectA == null || ProjectB == null) return;

            HasIncompatibleNetworks = ProjectA.AllNetworks.Any(n => !n.IsOutputDataCompatible) ||
                                      ProjectB.AllNetworks.Any(n => !n.IsOutputDataCompatible);
        }

        /// <summary>
        /// Shows a single-file open dialog with the filter string taken from the application
        /// resources. On cancel, the side's database, path and temp file are left as they were.
        /// </summary>
        private void OpenOtherProjectDB(ref SIProjectDB otherProjectDB, ref string otherProjectFile, ref string tempFileName)
        {
            var dialogBrowseOtherProject = new OpenFileDialog() { Multiselect = false };
            dialogBrowseOtherProject.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string;

            bool? res = dialogBrowseOtherProject.ShowDialog();

            if (res == true)
            {
                // The side's previous database is released only after the user confirms a new
                // file, so cancelling keeps the earlier selection.
                if (otherProjectDB != null) CloseOtherProjectDB(ref otherProjectDB, tempFileName);

                otherProjectFile = dialogBrowseOtherProject.FileName;

                // The database is opened from a fresh temp copy rather than from the picked file.
                // The copy overwrites any file already at the allocated path.
                tempFileName = TempFilesManager.AllocateTransitoryTempFile();
                try
                {
                    File.Copy(otherProjectFile, tempFileName, true);

                    var fileInfo = new FileInfo(tempFileName);
                    // File.Copy carries the read-only attribute over from the source, so it is
                    // cleared on the copy before opening it.
                    if (fileInfo.IsReadOnly)
                    { fileInfo.IsReadOnly = false; }

                    otherProjectDB = SIProjectDB.OpenSIProjectDB(tempFileName, false);
                }
                catch (Exception ex)
                {
                    // The temp copy is deleted and the error text is shown. Because the previous
                    // database was already closed, the side is left with no database.
                    TempFilesManager.DeleteTransitoryTempFile(tempFileName);
                    ShowWarningMessage(ex.Message);
                    return;
                }

                if (otherProjectDB.CurrentProject != null)
                {
                    // The database was opened from the temp path, so the project records the path
                    // the user actually picked.
                    otherProjectDB.CurrentProject.OriginalProjectFileFullPath = otherProjectFile;
                }
            }
        }

        /// <summary>
        /// Errors from Dispose are swallowed so the temp file is still deleted and the caller's
        /// reference still reset to null through the ref parameter.
        /// </summary>
        private void CloseOtherProjectDB(ref SIProjectDB otherProjectDB, string tempFileName)
        {
            try
            {
                otherProjectDB.Dispose();
            }
            catch { }

            TempFilesManager.DeleteTransitoryTempFile(tempFileName);
            otherProjectDB = null;
        }

        #region Event handlers

        /// <summary>
        /// Always shows the browser, even when side A already has a database. On cancel, the same
        /// project is assigned again, and that raises no change.
        /// </summary>
        private void btnBrowseA_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
            ProjectA = _otherProjectDB_A == null ? null : _otherProjectDB_A.CurrentProject;
        }

        /// <summary>
        /// Opens a file for side B the same way as for side A.
        /// </summary>
        private void btnBrowseB_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);

            if (checkBoxProjectBSameAsA.IsChecked == true)
            {
                // Unchecking runs checkBoxProjectBSameAsA_Unchecked, which clears the binding and
                // sets ProjectB according to the B source option.
                checkBoxProjectBSameAsA.IsChecked = false;
            }
            else
            {
                ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: both routes chosen, routes distinct, site limits, equal
        /// network units, and route output present. The first failing check shows its message and
        /// leaves the dialog open.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (RouteA == null || RouteB == null)
            {
                ShowWarningMessage(TryFindResource("reportRouteOutputComparisonRouteSelectionMESSAGE") as string);
                return;
            }

            if (RouteA == RouteB)
            {
                ShowWarningMessage(TryFindResource("reportRouteOutputComparisonSameRouteMESSAGE") as string);
                return;
            }

            // ai.IsWithinSiteLimit gets each selected network's site count. If either side fails,
            // only one licensing message is shown. The message for PLUS licenses is checked first,
            // then the one for any non-educational category, then the educational text built by
            // ai.FormatSiteLimitText.
            if ((NetworkA != null && !ai.IsWithinSiteLimit(NetworkA.NetworkSites.Count, false)) ||
                (NetworkB != null && !ai.IsWithinSiteLimit(NetworkB.NetworkSites.Count, false)))
            {
                if ((enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty) == enumSILicenseType.PLUS)
                {
                    ShowLicensingWarningMessage(string.Format(Application.Current.TryFindResource("stringLicensingPLUSCheckNumOfSitesRouteOutputCompareText") as string));
                }
                else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) != enumSSLicenseCategory.Educational)
                {
                    ShowLicensingWarningMessage(string.Format(Application.Current.TryFindResource("stringLicensingNETWORKCheckNumOfSitesText") as string));
                }
                else
                {
                    ShowLicensingWarningMessage(ai.FormatSiteLimitText("stringLicensingEduNWCheckNumOfSitesRouteOutputCompareText"));
                }
                return;
            }

            if (RouteA.Network.Units != RouteB.Network.Units)
            {
                ShowWarningMessage(TryFindResource("reportRouteOutputComparisonUnitsMESSAGE") as string);
                return;
            }

            // When neither route has output, a single general message is shown instead of one
            // naming a route.
            if (!RouteA.HasRouteOutput && !RouteB.HasRouteOutput)
            {
                ShowWarningMessage(TryFindResource("reportRouteOutputComparisonRouteSelectionNoOutputMessage") as string);
                return;
            }

            if (!RouteA.HasRouteOutput)
            {
                // Names longer than 30 characters are cut for the message. A 35-character name
                // shows its first 30 characters followed by "...".
                ShowWarningMessage(string.Format(TryFindResource("reportRouteOutputComparisonRouteSelectionNoOutputMessage1") as string, RouteA.Name.Length > 30 ? RouteA.Name.Remove(30) + "..." : RouteA.Name));
                return;
            }

            if (!RouteB.HasRouteOutput)
            {
                ShowWarningMessage(string.Format(TryFindResource("reportRouteOutputComparisonRouteSelectionNoOutputMessage1") as string, RouteB.Name.Length > 30 ? RouteB.Name.Remove(30) + "..." : RouteB.Name));
                return;
            }

            // When the owner is a MasterDialog, it is flagged as edited before this dialog closes
            // with a true result.
            if (Owner is MasterDialog owner)
            {
                owner.DialogEdited = true;
            }

            DialogResult = true;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Warnings are owned by the main window and use the error caption. Licensing warnings
        /// below have no owner and use their own caption.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void ShowLicensingWarningMessage(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextLicensingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// A side's other database stays open only when the dialog was accepted and that side's
        /// project is still that database's current project, so the accepted selection stays
        /// usable. For example, if a file was opened for A but A was switched to the current
        /// project before OK, the database is disposed and its temp file deleted.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (_otherProjectDB_A != null && (DialogResult != true || ProjectA == null || ProjectA != _otherProjectDB_A.CurrentProject))
            {
                CloseOtherProjectDB(ref _otherProjectDB_A, _tempFileName_A);
            }
            if (_otherProjectDB_B != null && (DialogResult != true || ProjectB == null || ProjectB != _otherProjectDB_B.CurrentProject))
            {
                CloseOtherProjectDB(ref _otherProjectDB_B, _tempFileName_B);
            }
            base.OnClosed(e);
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
    }
}
