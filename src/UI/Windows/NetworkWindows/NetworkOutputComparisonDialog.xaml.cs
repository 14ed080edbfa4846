/*
 * Lets the user pick two networks, A and B, each from either the current project or another
 * project file, and checks that they can be compared before closing with DialogResult true. The
 * source-option properties decide where ProjectA and ProjectB come from. For another file,
 * OpenOtherProjectDB copies it to a temporary file and opens that copy, and the per-side fields
 * track it. Changes to ProjectA or ProjectB pick a default network on that side and refresh
 * HasIncompatibleNetworks. On OK, commandOk_Executed runs its checks in order and stops at the
 * first failure. OnClosed closes each opened database and deletes its temporary copy unless the
 * confirmed selection still uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkOutputComparisonDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Its change callback switches both sides to the current project, but only the first time
        /// it goes from null to a project that has networks.
        /// </summary>
        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register(
            "Project", typeof(Project), typeof(NetworkOutputComparisonDialog), new UIPropertyMetadata(null, 
                (s, e) => ((NetworkOutputComparisonDialog)s).ProjectPropertyChanged(e)));
        
        public static readonly DependencyProperty ProjectAProperty = DependencyProperty.Register(
            "ProjectA", typeof(Project), typeof(NetworkOutputComparisonDialog), new UIPropertyMetadata(null, 
                (s, e) => ((NetworkOutputComparisonDialog)s).ProjectAPropertyChanged(e)));

        public static readonly DependencyProperty ProjectBProperty = DependencyProperty.Register(
            "ProjectB", typeof (Project), typeof (NetworkOutputComparisonDialog), new UIPropertyMetadata(null, 
                (s, e) => ((NetworkOutputComparisonDialog)s).ProjectBPropertyChanged(e)));
        
        /// <summary>
        /// NetworkA and NetworkB have no change callback; ProjectAPropertyChanged and
        /// ProjectBPropertyChanged set them to a default whenever the matching project changes.
        /// </summary>
        public static readonly DependencyProperty NetworkAProperty = DependencyProperty.Register(
            "NetworkA", typeof(Network), typeof(NetworkOutputComparisonDialog), new UIPropertyMetadata(null));
        
        public static readonly DependencyProperty NetworkBProperty = DependencyProperty.Register(
            "NetworkB", typeof(Network), typeof(NetworkOutputComparisonDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Defaults to 1. commandOk_Executed treats 1 as a network output comparison and 2 as a
        /// multi-route output comparison. Any other value makes OK return with no message and
        /// without closing.
        /// </summary>
        public static readonly DependencyProperty NetworkOutputCompareOptionProperty = DependencyProperty.Register(
            "NetworkOutputCompareOption", typeof(int), typeof(NetworkOutputComparisonDialog), new UIPropertyMetadata(1));

        /// <summary>
        /// Holds an enumSIUIDataComparisonProjectSourceOptions value cast to int. The callback
        /// turns it into ProjectA, opening a file for OtherProject when needed.
        /// </summary>
        public static DependencyProperty ProjectASourceOptionsProperty = DependencyProperty.Register(
            "ProjectASourceOptions", typeof(int), typeof(NetworkOutputComparisonDialog), new PropertyMetadata(0, (s, e) => ((NetworkOutputComparisonDialog)s).ProjectASourceOptionsPropertyChanged(e)));

        public static DependencyProperty ProjectBSourceOptionsProperty = DependencyProperty.Register(
            "ProjectBSourceOptions", typeof(int), typeof(NetworkOutputComparisonDialog), new PropertyMetadata(0, (s, e) => ((NetworkOutputComparisonDialog)s).ProjectBSourceOptionsPropertyChanged(e)));

        /// <summary>
        /// No metadata is given, so this starts as false until UpdateHasIncompatibleNetworks has
        /// both projects to inspect.
        /// </summary>
        public static readonly DependencyProperty HasIncompatibleNetworksProperty = DependencyProperty.Register("HasIncompatibleNetworks", typeof (bool), typeof (NetworkOutputComparisonDialog));

        public Project Project { get => (Project)GetValue(ProjectProperty); set => SetValue(ProjectProperty, value); }

        public Project ProjectA { get => (Project)GetValue(ProjectAProperty); set => SetValue(ProjectAProperty, value); }

        public Project ProjectB { get => (Project)GetValue(ProjectBProperty); set => SetValue(ProjectBProperty, value); }

        public Network NetworkA { get => (Network)GetValue(NetworkAProperty); set => SetValue(NetworkAProperty, value); }

        public Network NetworkB { get => (Network)GetValue(NetworkBProperty); set => SetValue(NetworkBProperty, value); }

        public int NetworkOutputCompareOption { get => (int)GetValue(NetworkOutputCompareOptionProperty); set => SetValue(NetworkOutputCompareOptionProperty, value); }
        public int ProjectASourceOptions { get => (int)GetValue(ProjectASourceOptionsProperty); set => SetValue(ProjectASourceOptionsProperty, value); }
        public int ProjectBSourceOptions { get => (int)GetValue(ProjectBSourceOptionsProperty); set => SetValue(ProjectBSourceOptionsProperty, value); }

        public bool HasIncompatibleNetworks { get => (bool)GetValue(HasIncompatibleNetworksProperty); set => SetValue(HasIncompatibleNetworksProperty, value); }

        /// <summary>
        /// Per side: the database opened from the temporary copy, the path the user chose, and the
        /// temporary copy's path. OpenOtherProjectDB replaces all three together, and
        /// CloseOtherProjectDB releases the database and the copy.
        /// </summary>
        SIProjectDB _otherProjectDB_A;
        string _otherProjectFile_A;
        string _tempFileName_A;

        SIProjectDB _otherProjectDB_B;
        string _otherProjectFile_B;
        string _tempFileName_B;
        
        public NetworkOutputComparisonDialog()
        {
            InitializeComponent();
            // Project is still null here, so the OtherProject branch of the callback cannot open a
            // file dialog from the constructor.
            ProjectASourceOptions = ((int)enumSIUIDataComparisonProjectSourceOptions.OtherProject);
            ProjectBSourceOptions = ((int)enumSIUIDataComparisonProjectSourceOptions.OtherProject);
        }

        void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only the null-to-project transition counts, so reassigning Project later does not
            // override the sources the user picked.
            if (e.OldValue is null && Project is not null && Project.HasNetworks)
            {
                radioBtnProjectACurrentProject.IsEnabled = true;
                ProjectASourceOptions = ((int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject);
                radioBtnProjectBCurrentProject.IsEnabled = true;
                ProjectBSourceOptions = ((int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject);
            }
        }

        void ProjectASourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (ProjectASourceOptions)
            {
                case (int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                    ProjectA = Project;
                    break;
                case (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                {
                    // The file dialog opens only when a current project exists, the dialog has not
                    // closed yet, and this side has no database open. Switching back to
                    // OtherProject reuses the database already open. If the user cancels, the
                    // field stays null and ProjectA becomes null.
                    if (Project is not null && DialogResult is null && _otherProjectDB_A is null)
                    {
                        OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
                    }

                    ProjectA = _otherProjectDB_A?.CurrentProject;
                    break;
                }
            }
        }

        void ProjectBSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (ProjectBSourceOptions)
            {
                case (int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                    ProjectB = Project;
                    break;
                case (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                {
                    // Same guard as side A, working on the B fields.
                    if (Project is not null && DialogResult is null && _otherProjectDB_B is null)
                    {
                        OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
                    }

                    ProjectB = _otherProjectDB_B?.CurrentProject;
                    break;
                }
            }
        }

        void checkBoxProjectBSameAsA_Checked(object sender, RoutedEventArgs e)
        {
            // Any earlier binding is cleared first. ProjectB then follows ProjectA, so every
            // change to ProjectA also runs ProjectBPropertyChanged.
            BindingOperations.ClearBinding(this, ProjectBProperty);
            var bind = new Binding("ProjectA") { Source = this };
            BindingOperations.SetBinding(this, ProjectBProperty, bind);
        }

        void checkBoxProjectBSameAsA_Unchecked(object sender, RoutedEventArgs e)
        {
            // The binding to ProjectA is cleared, and ProjectB returns to the source chosen in
            // ProjectBSourceOptions.
            BindingOperations.ClearBinding(this, ProjectBProperty);
            // If OtherProject is selected but no file was ever opened for B, ProjectB becomes
            // null.
            if (ProjectBSourceOptions == (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject)
            {
                ProjectB = _otherProjectDB_B?.CurrentProject;
            }
            else
            {
                ProjectB = Project;
            }
        }

        void ProjectAPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // With no project, NetworkA keeps its previous value and HasIncompatibleNetworks is
            // not refreshed.
            if (ProjectA is null)
            {
                return;
            }

            // When both sides share a project, A takes the first compatible network that differs
            // from NetworkB. For example, with sorted networks [N1, N2] and NetworkB = N1,
            // NetworkA becomes N2. If N1 is the only network, NetworkA becomes null.
            if (ProjectB == ProjectA)
            {
                NetworkA = ProjectA.SortedOutputCompatibleNetworks.FirstOrDefault(n => n != NetworkB);
            }
            else
            {
                NetworkA = ProjectA.SortedOutputCompatibleNetworks.FirstOrDefault();
            }

            UpdateHasIncompatibleNetworks();
        }

        void ProjectBPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ProjectB is null)
            {
                return;
            }

            // Mirrors side A. When B is bound to A, this runs after NetworkA is set, so B skips
            // A's choice.
            if (ProjectB == ProjectA)
            {
                NetworkB = ProjectB.SortedOutputCompatibleNetworks.FirstOrDefault(n => n != NetworkA);
            }
            else
            {
                NetworkB = ProjectB.SortedOutputCompatibleNetworks.FirstOrDefault();
            }

            UpdateHasIncompatibleNetworks();
        }

        void UpdateHasIncompatibleNetworks()
        {
            // Both projects are needed, so the flag keeps its old value while either side is null.
            if (ProjectA is null || ProjectB is null)
            {
                return;
            }

            // This looks at AllNetworks rather than the sorted compatible list. One incompatible
            // network in either project sets the flag, even if the selected networks are
            // compatible.
            HasIncompatibleNetworks = ProjectA.AllNetworks.Any(n => !n.IsOutputDataCompatible) || ProjectB.AllNetworks.Any(n => !n.IsOutputDataCompatible);
        }

        /// <summary>
        /// If the user cancels the file dialog, every ref argument is left unchanged.
        /// </summary>
        void OpenOtherProjectDB(ref SIProjectDB otherProjectDB, ref string otherProjectFile, ref string tempFileName)
        {
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string
            };

            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            // The loop body always ends in a break or a return, so it runs at most once.
            do
            {
                string newTempFileName = TempFilesManager.AllocateTransitoryTempFile();
                SIProjectDB newProjectDB;

                try
                {
                    File.Copy(openFileDialog.FileName, newTempFileName, true);
                    var tempFileSysInfo = new FileInfo(newTempFileName);

                    if (tempFileSysInfo.IsReadOnly)
                    {
                        tempFileSysInfo.IsReadOnly = false;
                    }

                    newProjectDB = SIProjectDB.OpenSIProjectDB(newTempFileName, false);
                }
                catch (Exception ex)
                {
                    TempFilesManager.DeleteTransitoryTempFile(newTempFileName);
                    ShowWarningMessage(ex.Message);
                    return;
                }

                // The old database is closed only after the new one has opened, so a failed open
                // never leaves the side without a project it already had.
                if (otherProjectDB is not null)
                {
                    CloseOtherProjectDB(ref otherProjectDB, tempFileName);
                }

                otherProjectFile = openFileDialog.FileName;
                tempFileName = newTempFileName;
                otherProjectDB = newProjectDB;

                // A database with no current project still replaces the previous one; callers then
                // set the side's project to null.
                if (otherProjectDB.CurrentProject is null)
                {
                    break;
                }

                // The project is opened from the temporary copy, so the path of the file the user
                // chose is recorded on it.
                otherProjectDB.CurrentProject.OriginalProjectFileFullPath = otherProjectFile;

                break;
            } while (true);
        }

        /// <summary>
        /// Errors from Dispose are swallowed so the temporary file is still deleted and the
        /// reference still cleared.
        /// </summary>
        void CloseOtherProjectDB(ref SIProjectDB otherProjectDB, String tempFileName)
        {
            try
            {
                otherProjectDB.Dispose();
            }
            catch
            {
            }

            TempFilesManager.DeleteTransitoryTempFile(tempFileName);

            otherProjectDB = null;
        }

        /// <summary>
        /// Unlike the source-option callback, Browse always shows the file dialog, even when a
        /// database is already open for this side.
        /// </summary>
        void btnBrowseA_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
            ProjectA = _otherProjectDB_A?.CurrentProject;
        }

        void btnBrowseB_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
            // While B is bound to A, unchecking the box is left to the Unchecked handler. That
            // handler clears the binding and sets ProjectB from the new database for OtherProject,
            // or from Project otherwise.
            if(checkBoxProjectBSameAsA.IsChecked == true)
            {
                checkBoxProjectBSameAsA.IsChecked = false;
            }
            else
            {
                ProjectB = _otherProjectDB_B?.CurrentProject;
            }
        }

        void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The checks run in a fixed order and each failure shows a warning and keeps the
            // dialog open: selection, same network, site limits, units, empty networks, outputs
            // for the chosen option, then the percentile warning.
            if (NetworkA is null || NetworkB is null)
            {
                ShowWarningMessage(TryFindResource("reportNetworkOutputComparisonNetworkSelectionMESSAGE") as string);
                return;
            }

            // The percentiles are read here and compared only at the end, where a difference warns
            // but does not block closing.
            var percentileBackOfQueueForCalculationA = NetworkA.PercentileQueueForCalculation;
            var percentileBackOfQueueForCalculationB = NetworkB.PercentileQueueForCalculation;

            // This is possible when both sides use the same project.
            if (NetworkA == NetworkB)
            {
                ShowWarningMessage(TryFindResource("reportNetworkOutputComparisonSameNetworkMESSAGE") as string);
                return;
            }

            // If either network's site count fails the ai check, the message depends on the
            // license: PLUS type first, then Educational category, otherwise a generic network
            // text.
            if (!ai.IsWithinSiteLimit(NetworkA.NetworkSites.Count, false) || !ai.IsWithinSiteLimit(NetworkB.NetworkSites.Count, false))
            {
                if ((enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty) == enumSILicenseType.PLUS)
                {
                    ShowLicensingWarningMessage(string.Format(Application.Current.TryFindResource("stringLicensingPLUSCheckNumOfSitesNetworkOutputCompareText") as string));
                }
                else if ((AlroVex.Licensing.enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == AlroVex.Licensing.enumSSLicenseCategory.Educational)
                {
                    ShowLicensingWarningMessage(ai.FormatSiteLimitText("stringLicensingEduNWCheckNumOfSitesNetworkOutputCompareText"));
                }
                else
                {
                    ShowLicensingWarningMessage(string.Format(Application.Current.TryFindResource("stringLicensingNETWORKCheckNumOfSitesText") as string));
                }

                return;
            }

            if (NetworkA.Units != NetworkB.Units)
            {
                ShowWarningMessage(TryFindResource("reportNetworkOutputComparisonUnitsMESSAGE") as string);
                return;
            }

            // A network with no sites cannot be compared, whatever its output.
            if (!NetworkA.NetworkSites.Any() || !NetworkB.NetworkSites.Any())
            {
                ShowWarningMessage(TryFindResource("reportNetworkOutputComparisonEmptyNetworkMESSAGE") as string);
                return;
            }

            switch (NetworkOutputCompareOption)
            {
                case 1:
                    // If both networks lack output, one combined message is shown. Otherwise the
                    // message names the network that lacks output, cut to 30 characters plus
                    // "...": a 40-character name shows its first 30 characters.
                    if (NetworkA.NetworkOutput is null && NetworkB.NetworkOutput is null)
                    {
                        ShowWarningMessage(TryFindResource("reportNetworkOutputComparisonNetworkSelectionNoOutputMessage") as string);
                        return;
                    }

                    if (NetworkA.NetworkOutput is null)
                    {
                        ShowWarningMessage(string.Format(TryFindResource("reportNetworkOutputComparisonNetworkSelectionNoOutputMessage1") as string, NetworkA.Name.Length > 30 ? NetworkA.Name.Remove(30) + "..." : NetworkA.Name));
                        return;
                    }

                    if (NetworkB.NetworkOutput is null)
                    {
                        ShowWarningMessage(string.Format(TryFindResource("reportNetworkOutputComparisonNetworkSelectionNoOutputMessage2") as string, NetworkB.Name.Length > 30 ? NetworkB.Name.Remove(30) + "..." : NetworkB.Name));
                        return;
                    }

                    break;
                case 2:
                    // Each network must have at least one route included in the multi-routes
                    // summary before its multi-route output is checked.
                    if (NetworkA.Routes.Any(r => r.IsIncludedInMultiRoutesSummary) == false || NetworkB.Routes.Any(r => r.IsIncludedInMultiRoutesSummary) == false)
                    {
                        ShowWarningMessage(TryFindResource("reportNetworkRouteOutputComparisonEmptyNetworkMESSAGE") as string);
                        return;
                    }

                    if (NetworkA.NetworkMultiRoutesOutput is null && NetworkB.NetworkMultiRoutesOutput is null)
                    {
                        ShowWarningMessage(TryFindResource("reportNetworkRouteOutputComparisonNetworkSelectionNoOutputMessage") as string);
                        return;
                    }

                    if (NetworkA.NetworkMultiRoutesOutput is null)
                    {
                        ShowWarningMessage(string.Format(TryFindResource("reportNetworkRouteOutputComparisonNetworkSelectionNoOutputMessage1") as string, NetworkA.Name.Length > 30 ? NetworkA.Name.Remove(30) + "..." : NetworkA.Name));
                        return;
                    }

                    if (NetworkB.NetworkMultiRoutesOutput is null)
                    {
                        ShowWarningMessage(string.Format(TryFindResource("reportNetworkRouteOutputComparisonNetworkSelectionNoOutputMessage2") as string, NetworkB.Name.Length > 30 ? NetworkB.Name.Remove(30) + "..." : NetworkB.Name));
                        return;
                    }

                    break;
                default:
                    return;
            }

            // Only a warning: execution continues and the dialog still closes with true. A
            // percentile of 50 is labelled as the average in the message.
            if (percentileBackOfQueueForCalculationA != percentileBackOfQueueForCalculationB)
            {
                ShowWarningMessage(string.Format(TryFindResource("reportNetworkOutputComparisonPercentBackOfQueueMESSAGE") as string,
                    NetworkA.Name,
                    percentileBackOfQueueForCalculationA,
                    percentileBackOfQueueForCalculationA == 50 ? " (Average)" : "",
                    NetworkB.Name,
                    percentileBackOfQueueForCalculationB,
                    percentileBackOfQueueForCalculationB == 50 ? " (Average) " : ""));
            }

            // Setting DialogResult before Close is what OnClosed checks when deciding which opened
            // databases to keep.
            DialogResult = true;
            Close();
        }

        void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // A false result makes OnClosed close every opened database and delete its temporary
            // copy.
            DialogResult = false;
            Close();
        }

        void ShowWarningMessage(String msg)
        {
            // The warning is owned by the application's main window, while the licensing message
            // below is shown without an owner.
            MessageBox.Show(Application.Current.MainWindow, msg, this.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        void ShowLicensingWarningMessage(String msg)
        {
            MessageBox.Show(msg, this.TryFindResource("msgboxtextLicensingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        protected override void OnClosed(EventArgs e)
        {
            // A side's database stays open only if the dialog was confirmed and that side's
            // project is still the database's current project, so ProjectA or ProjectB stays
            // backed by an open database after return. In every other case it is disposed and its
            // temporary copy deleted.
            if (_otherProjectDB_A is not null && (DialogResult != true || ProjectA is null || ProjectA != _otherProjectDB_A.CurrentProject))
                CloseOtherProjectDB(ref _otherProjectDB_A, _tempFileName_A);

            // Same rule for side B, using B's database and temporary file.
            if (_otherProjectDB_B is not null && (DialogResult != true || ProjectB is null || ProjectB != _otherProjectDB_B.CurrentProject))
                CloseOtherProjectDB(ref _otherProjectDB_B, _tempFileName_B);

            base.OnClosed(e);
        }

        void dialog_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
