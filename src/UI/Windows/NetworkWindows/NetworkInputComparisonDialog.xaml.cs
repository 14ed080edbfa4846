/*
 * Lets the user pick two networks to compare, each taken from the open Project or from another
 * project file that is opened through a temporary copy. Changing a source option sets ProjectA or
 * ProjectB, and their change callbacks pick a default network and refresh HasIncompatibleNetworks.
 * The dialog owns each database it opens from a file and closes it on close unless OK succeeded
 * and that database's project is still selected. OK runs a fixed series of checks before it sets
 * DialogResult to true.
 */
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Window = AlroVex.SI.UI.Controls.GeneralPurposeModelDialog;

#nullable disable
namespace AlroVex.SI.UI.Windows.NetworkWindows;

public partial class NetworkInputComparisonDialog : Window
{
    /// <summary>
    /// The callback acts only on the first non-null assignment, so the source options are switched
    /// to ThisProject once and later user choices are not overwritten.
    /// </summary>
    public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof (Project), typeof (NetworkInputComparisonDialog), new UIPropertyMetadata( null, (s, e) => ((NetworkInputComparisonDialog) s).ProjectPropertyChanged(e)));

    public static readonly DependencyProperty ProjectAProperty = DependencyProperty.Register("ProjectA", typeof(Project), typeof(NetworkInputComparisonDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkInputComparisonDialog) s).ProjectAPropertyChanged(e)));

    public readonly static DependencyProperty ProjectBProperty = DependencyProperty.Register("ProjectB", typeof(Project), typeof(NetworkInputComparisonDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkInputComparisonDialog) s).ProjectBPropertyChanged(e)));

    public static readonly DependencyProperty NetworkAProperty = DependencyProperty.Register("NetworkA", typeof(Network), typeof(NetworkInputComparisonDialog), new UIPropertyMetadata(null));

    public static readonly DependencyProperty NetworkBProperty = DependencyProperty.Register("NetworkB", typeof(Network), typeof(NetworkInputComparisonDialog), new UIPropertyMetadata(null));

    public static readonly DependencyProperty CompareOptionProperty = DependencyProperty.Register("CompareOption", typeof(int), typeof(NetworkInputComparisonDialog), new UIPropertyMetadata(0));

    /// <summary>
    /// Holds an enumSIUIDataComparisonProjectSourceOptions value as an int; the change callback
    /// resolves it into ProjectA.
    /// </summary>
    public static DependencyProperty ProjectASourceOptionsProperty = DependencyProperty.Register("ProjectASourceOptions", typeof(int), typeof(NetworkInputComparisonDialog), new PropertyMetadata(0, (s, e) => ((NetworkInputComparisonDialog) s).ProjectASourceOptionsPropertyChanged(e)));

    public static DependencyProperty ProjectBSourceOptionsProperty = DependencyProperty.Register("ProjectBSourceOptions", typeof(int), typeof(NetworkInputComparisonDialog), new PropertyMetadata(0, (s, e) => ((NetworkInputComparisonDialog) s).ProjectBSourceOptionsPropertyChanged(e)));

    public static readonly DependencyProperty HasIncompatibleNetworksProperty = DependencyProperty.Register("HasIncompatibleNetworks", typeof(bool), typeof(NetworkInputComparisonDialog));

    /// <summary>
    /// Each side keeps its opened database, the path the user picked and the temp copy actually
    /// opened, so the copy can be deleted when that side's database is closed.
    /// </summary>
    private SIProjectDB _otherProjectDB_A;
    private string _otherProjectFile_A;
    private string _tempFileName_A;
    private SIProjectDB _otherProjectDB_B;
    private string _otherProjectFile_B;
    private string _tempFileName_B;

    public NetworkInputComparisonDialog()
    {
        InitializeComponent();
        // At construction Project is still null, so the OtherProject branch of the callbacks
        // cannot open a file dialog yet.
        ProjectASourceOptions = (int) enumSIUIDataComparisonProjectSourceOptions.OtherProject;
        ProjectBSourceOptions = (int) enumSIUIDataComparisonProjectSourceOptions.OtherProject;
    }

    public Project Project
    {
        get {
            return (Project) GetValue(ProjectProperty);
        }
        set {
            SetValue(ProjectProperty, value);
        }
    }

    public Project ProjectA
    {
        get {
            return (Project) GetValue(ProjectAProperty);
        }
        set {
            SetValue(ProjectAProperty, value);
        }
    }

    public Project ProjectB
    {
        get {
            return (Project) GetValue(ProjectBProperty);
        }
        set {
            SetValue(ProjectBProperty, value);
        }
    }

    public Network NetworkA
    {
        get {
            return (Network) GetValue(NetworkAProperty);
        }
        set {
            SetValue(NetworkAProperty, value);
        }
    }

    public Network NetworkB
    {
        get {
            return (Network) GetValue(NetworkBProperty);
        }
        set {
            SetValue(NetworkBProperty, value);
        }
    }

    public int CompareOption
    {
        get {
            return (int) GetValue(CompareOptionProperty);
        }
        set {
            SetValue(CompareOptionProperty, value);
        }
    }

    public int ProjectASourceOptions
    {
        get {
            return (int) GetValue(ProjectASourceOptionsProperty);
        }
        set {
            SetValue(ProjectASourceOptionsProperty, value);
        }
    }

    public int ProjectBSourceOptions
    {
        get {
            return (int) GetValue(ProjectBSourceOptionsProperty);
        }
        set {
            SetValue(ProjectBSourceOptionsProperty, value);
        }
    }

    public bool HasIncompatibleNetworks
    {
        get {
            return (bool) GetValue(HasIncompatibleNetworksProperty);
        }
        set {
            SetValue(HasIncompatibleNetworksProperty, value);
        }
    }

    private void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        // Projects without networks leave the current-project radio buttons disabled and both
        // sides on OtherProject.
        if (e.OldValue != null || Project == null || !Project.HasNetworks)
            return;

        radioBtnProjectACurrentProject.IsEnabled = true;
        ProjectASourceOptions = (int) enumSIUIDataComparisonProjectSourceOptions.ThisProject;
        radioBtnProjectBCurrentProject.IsEnabled = true;
        ProjectBSourceOptions = (int) enumSIUIDataComparisonProjectSourceOptions.ThisProject;
    }

    private void ProjectASourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        switch ((enumSIUIDataComparisonProjectSourceOptions) ProjectASourceOptions)
        {
            case enumSIUIDataComparisonProjectSourceOptions.ThisProject:
                ProjectA = Project;
                break;
            case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                // A file dialog opens only when no database is open for this side and the dialog
                // is still running; otherwise the previously opened database is reused. If the
                // user cancels the file dialog, ProjectA becomes null.
                if (Project != null && !DialogResult.HasValue && _otherProjectDB_A == null)
                    OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
                ProjectA = _otherProjectDB_A == null ? null : _otherProjectDB_A.CurrentProject;
                break;
        }
    }

    private void ProjectBSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        switch ((enumSIUIDataComparisonProjectSourceOptions) ProjectBSourceOptions)
        {
            case enumSIUIDataComparisonProjectSourceOptions.ThisProject:
                ProjectB = Project;
                break;
            case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                if (Project != null && !DialogResult.HasValue && _otherProjectDB_B == null)
                    OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
                ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
                break;
        }
    }

    /// <summary>
    /// When ProjectA becomes null, NetworkA keeps its old value, so OK can still see a network from
    /// a project that is no longer selected.
    /// </summary>
    private void ProjectAPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (ProjectA == null)
            return;

        // With the same project on both sides, the first compatible network not already chosen as
        // NetworkB is taken. For example, with sorted networks N1 and N2 and NetworkB = N1,
        // NetworkA becomes N2; with only N1, NetworkA becomes null.
        if (ProjectB == ProjectA)
            NetworkA = ProjectA.SortedInputCompatibleNetworks.FirstOrDefault(n => n != NetworkB);
        else
            NetworkA = ProjectA.SortedInputCompatibleNetworks.FirstOrDefault();
        UpdateHasIncompatibleNetworks();
    }

    private void ProjectBPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (ProjectB == null)
            return;

        // Mirrors ProjectAPropertyChanged; this is what gives B a network different from A when
        // the same-as-A binding copies ProjectA into ProjectB.
        if (ProjectB == ProjectA)
            NetworkB = ProjectB.SortedInputCompatibleNetworks.FirstOrDefault(n => n != NetworkA);
        else
            NetworkB = ProjectB.SortedInputCompatibleNetworks.FirstOrDefault();
        UpdateHasIncompatibleNetworks();
    }

    private void UpdateHasIncompatibleNetworks()
    {
        // Until both sides have a project, the flag keeps its previous value.
        if (ProjectA == null || ProjectB == null)
            return;

        // Scans AllNetworks rather than SortedInputCompatibleNetworks, so a network that was left
        // out of the default choice still raises the flag.
        HasIncompatibleNetworks = ProjectA.AllNetworks.Any(n => !n.IsInputDataCompatible)
            || ProjectB.AllNetworks.Any(n => !n.IsInputDataCompatible);
    }

    private void OpenOtherProjectDB(ref SIProjectDB otherProjectDB, ref string otherProjectFile, ref string tempFileName)
    {
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.Multiselect = false;
        openFileDialog.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string;
        // Cancelling returns before anything is closed, so an already open database for this side
        // stays in use.
        if (!openFileDialog.ShowDialog().GetValueOrDefault())
            return;

        // The previous database is released only after a new file has been chosen, and its temp
        // copy is deleted along with it.
        if (otherProjectDB != null)
            CloseOtherProjectDB(ref otherProjectDB, tempFileName);

        otherProjectFile = openFileDialog.FileName;
        tempFileName = TempFilesManager.AllocateTransitoryTempFile();
        try
        {
            // The project is opened from a copy, not from the chosen file; the copy's read-only
            // flag is cleared before the open.
            System.IO.File.Copy(otherProjectFile, tempFileName, true);
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(tempFileName);
            if (fileInfo.IsReadOnly)
                fileInfo.IsReadOnly = false;

            otherProjectDB = SIProjectDB.OpenSIProjectDB(tempFileName, false);
        }
        catch (Exception ex)
        {
            // On a failed copy or open, the temp file is removed. If a previous database was
            // closed above, the reference stays null, so this side ends up with no project.
            TempFilesManager.DeleteTransitoryTempFile(tempFileName);
            ShowWarningMessage(ex.Message);
            return;
        }
        // Records the user's chosen path on the loaded project, since the database itself was
        // opened from the temp copy.
        if (otherProjectDB.CurrentProject != null)
            otherProjectDB.CurrentProject.OriginalProjectFileFullPath = otherProjectFile;
    }

    private void CloseOtherProjectDB(ref SIProjectDB otherProjectDB, string tempFileName)
    {
        try
        {
            // Dispose errors are swallowed so that the temp file is still deleted and the
            // reference is still cleared.
            otherProjectDB.Dispose();
        }
        catch
        {
        }
        TempFilesManager.DeleteTransitoryTempFile(tempFileName);
        otherProjectDB = null;
    }

    private void btnBrowseA_Click(object sender, RoutedEventArgs e)
    {
        OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A,
            ref _tempFileName_A);

        // Assigned even when the file dialog was cancelled; in that case it re-applies the
        // existing database's project.
        ProjectA = _otherProjectDB_A == null ? null : _otherProjectDB_A.CurrentProject;
    }

    private void btnBrowseB_Click(object sender, RoutedEventArgs e)
    {
        OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
        // Unchecking raises checkBoxProjectBSameAsA_Unchecked, which assigns ProjectB itself, so
        // the direct assignment is needed only when the box was already clear.
        if (checkBoxProjectBSameAsA.IsChecked.GetValueOrDefault())
            checkBoxProjectBSameAsA.IsChecked = false;
        else
            ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
    }

    private void checkBoxProjectBSameAsA_Checked(object sender, RoutedEventArgs e)
    {
        // ProjectB is bound to ProjectA on this same object, so it follows every later change to A
        // until the box is unchecked.
        BindingOperations.ClearBinding(this, ProjectBProperty);
        Binding binding = new Binding("ProjectA");
        binding.Source = this;
        BindingOperations.SetBinding(this, ProjectBProperty, binding);
    }

    private void checkBoxProjectBSameAsA_Unchecked(object sender, RoutedEventArgs e)
    {
        // The binding to ProjectA is cleared, and ProjectB returns to the source chosen in
        // ProjectBSourceOptions.
        BindingOperations.ClearBinding(this, ProjectBProperty);
        // Any option other than OtherProject falls back to the open Project.
        if (ProjectBSourceOptions != (int) enumSIUIDataComparisonProjectSourceOptions.OtherProject)
            ProjectB = Project;
        else
            ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // The checks run in order and stop at the first failure; the dialog stays open so the user
        // can correct the selection.
        if (NetworkA == null || NetworkB == null)
        {
            ShowWarningMessage(TryFindResource("reportNetworkInputComparisonNetworkSelectionMESSAGE") as string);
            return;
        }

        // Uses reference equality, so two different network objects with the same content still
        // pass.
        if (NetworkA == NetworkB)
        {
            ShowWarningMessage(TryFindResource("reportNetworkInputComparisonSameNetworkMESSAGE") as string);
            return;
        }

        // If either network's site count is rejected, the licensing message depends on the license
        // type first (PLUS) and then on the license category (Educational).
        if (!ai.IsWithinSiteLimit(NetworkA.NetworkSites.Count, false)
            || !ai.IsWithinSiteLimit(NetworkB.NetworkSites.Count, false))
        {
            if ((enumSILicenseType) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty) == enumSILicenseType.PLUS)
                ShowLicensingWarningMessage(string.Format(Application.Current.TryFindResource("stringLicensingPLUSCheckNumOfSitesNetworkInputCompareText") as string));
            else if ((enumSSLicenseCategory) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Educational)
                ShowLicensingWarningMessage(ai.FormatSiteLimitText("stringLicensingEduNWCheckNumOfSitesNetworkInputCompareText"));
            else
                ShowLicensingWarningMessage(string.Format(Application.Current.TryFindResource("stringLicensingNETWORKCheckNumOfSitesText") as string));
            return;
        }

        // Networks that use different driving sides are refused.
        if (NetworkA.DriveOnLeft != NetworkB.DriveOnLeft)
        {
            ShowWarningMessage(TryFindResource("reportNetworkInputComparisonDriveRuleMESSAGE") as string);
            return;
        }

        DialogResult = true;
        Close();
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    protected override void OnClosed(EventArgs e)
    {
        if (_otherProjectDB_A != null)
        {
            // A database is kept open only when OK succeeded and its project is still the one
            // selected on that side; in every other case it is disposed and its temp copy deleted.
            if (!DialogResult.GetValueOrDefault() || ProjectA == null || ProjectA != _otherProjectDB_A.CurrentProject)
                CloseOtherProjectDB(ref _otherProjectDB_A, _tempFileName_A);
        }

        if (_otherProjectDB_B != null)
        {
            if (!DialogResult.GetValueOrDefault() || ProjectB == null || ProjectB != _otherProjectDB_B.CurrentProject)
                CloseOtherProjectDB(ref _otherProjectDB_B, _tempFileName_B);
        }

        base.OnClosed(e);
    }

    private void ShowWarningMessage(string msg)
    {
        // The warning is owned by the application's main window, while licensing warnings below
        // are shown without an owner.
        MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    private void ShowLicensingWarningMessage(string msg)
    {
        MessageBox.Show(msg, TryFindResource("msgboxtextLicensingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
    }
}
