/*
 * Lets the user pick two sites for an output comparison, each taken from either the current
 * project or another project file, and either standalone or within one of the project's networks.
 * Each side runs as a chain of property-change callbacks: the source option sets the project, the
 * project refills the network combo box, and the network and select-from option set the network
 * and the site list. Another project is opened from a temporary copy of the chosen file and is
 * tracked in the A or B fields until it is closed. OK checks the two selections in turn and stops
 * at the first failure. On close, each opened copy is released unless OK kept it in use.
 */
namespace AlroVex.SI.UI.Windows;
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;


/// <summary>
/// Process output comparison between this one site and another site
/// </summary>
public partial class SiteOutputComparisonDialog : GeneralPurposeModelDialog {

  #region Dependency properties

  // Data source for dialog
  // ======================

  // Project
  // -------

  // This project

  public static readonly DependencyProperty ProjectProperty =
    DependencyProperty.Register(
      nameof(Project),
      typeof(AlroVex.SI.Data.Project),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null, (s, e) => ((SiteOutputComparisonDialog)s).ProjectPropertyChanged(e))
    );

  /// <summary>
  /// Set from outside; its first non-null value with sites switches both sides to this project in
  /// ProjectPropertyChanged.
  /// </summary>
  public Project Project {
    get => (Project)GetValue(ProjectProperty);
    set => SetValue(ProjectProperty, value);
  }


  // Project A

  public static readonly DependencyProperty ProjectAProperty =
    DependencyProperty.Register(
      "ProjectA",
      typeof(AlroVex.SI.Data.Project),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null, (s, e) => ((SiteOutputComparisonDialog)s).ProjectAPropertyChanged(e))
    );

  /// <summary>
  /// Source of side A; each change refills cboboxNetworkA and clears the old network items in
  /// ProjectAPropertyChanged.
  /// </summary>
  public Project ProjectA {
    get => (Project)GetValue(ProjectAProperty);
    set => SetValue(ProjectAProperty, value);
  }


  // Project B

  public static readonly DependencyProperty ProjectBProperty =
    DependencyProperty.Register(
      "ProjectB",
      typeof(AlroVex.SI.Data.Project),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null, (s, e) => ((SiteOutputComparisonDialog)s).ProjectBPropertyChanged(e))
    );

  /// <summary>
  /// Besides direct assignment, this can be bound to ProjectA while checkBoxProjectBSameAsA is
  /// checked.
  /// </summary>
  public Project ProjectB {
    get => (Project)GetValue(ProjectBProperty);
    set => SetValue(ProjectBProperty, value);
  }


  // Source options for projects

  public static System.Windows.DependencyProperty ProjectASourceOptionsProperty =
    System.Windows.DependencyProperty.Register(
      nameof(ProjectASourceOptions),
      typeof(int),
      typeof(SiteOutputComparisonDialog),
      new System.Windows.PropertyMetadata(0, (s, e) => ((SiteOutputComparisonDialog)s).ProjectASourceOptionsPropertyChanged(e))
    );

  /// <summary>
  /// Holds an enumSIUIDataComparisonProjectSourceOptions value as an int, which
  /// OptionToBooleanConverter compares with each radio button's parameter.
  /// </summary>
  public int ProjectASourceOptions {
    get => (int)GetValue(ProjectASourceOptionsProperty);
    set => SetValue(ProjectASourceOptionsProperty, value);
  }


  public static System.Windows.DependencyProperty ProjectBSourceOptionsProperty =
    System.Windows.DependencyProperty.Register(
      nameof(ProjectBSourceOptions),
      typeof(int),
      typeof(SiteOutputComparisonDialog),
      new System.Windows.PropertyMetadata(0, (s, e) => ((SiteOutputComparisonDialog)s).ProjectBSourceOptionsPropertyChanged(e))
      );

  public int ProjectBSourceOptions {
    get => (int)GetValue(ProjectBSourceOptionsProperty);
    set => SetValue(ProjectBSourceOptionsProperty, value);
  }


  // Select From option for Networks

  public static System.Windows.DependencyProperty SelectFromOptionAProperty =
    System.Windows.DependencyProperty.Register(
      nameof(SelectFromOptionA),
      typeof(int),
      typeof(SiteOutputComparisonDialog),
      new System.Windows.PropertyMetadata(-1, (s, e) => ((SiteOutputComparisonDialog)s).SelectFromOptionAPropertyChanged(e))
    );

  /// <summary>
  /// Holds an enumSIUIDataComparisonSelectFromOptions value as an int; it decides whether side A
  /// takes a network or standalone sites.
  /// </summary>
  public int SelectFromOptionA {
    get => (int)GetValue(SelectFromOptionAProperty);
    set => SetValue(SelectFromOptionAProperty, value);
  }


  public static System.Windows.DependencyProperty SelectFromOptionBProperty =
    System.Windows.DependencyProperty.Register(
      nameof(SelectFromOptionB),
      typeof(int),
      typeof(SiteOutputComparisonDialog),
      new System.Windows.PropertyMetadata(-1, (s, e) => ((SiteOutputComparisonDialog)s).SelectFromOptionBPropertyChanged(e))
      );

  public int SelectFromOptionB {
    get => (int)GetValue(SelectFromOptionBProperty);
    set => SetValue(SelectFromOptionBProperty, value);
  }


  // Network

  // Source network

  public static readonly DependencyProperty SourceNetworkAProperty =
    DependencyProperty.Register(
      "SourceNetworkA",
      typeof(DataComparisonSourceNetwork),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null, (s, e) => ((SiteOutputComparisonDialog)s).SourceNetworkAPropertyChanged(e))
    );

  /// <summary>
  /// Wrapper for the network picked in cboboxNetworkA; its Network is set to null once the combo
  /// box items are cleared.
  /// </summary>
  public DataComparisonSourceNetwork SourceNetworkA {
    get => (DataComparisonSourceNetwork)GetValue(SourceNetworkAProperty);
    set => SetValue(SourceNetworkAProperty, value);
  }


  public static readonly DependencyProperty SourceNetworkBProperty =
    DependencyProperty.Register(
      "SourceNetworkB",
      typeof(DataComparisonSourceNetwork),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null, (s, e) => ((SiteOutputComparisonDialog)s).SourceNetworkBPropertyChanged(e))
    );

  public DataComparisonSourceNetwork SourceNetworkB {
    get => (DataComparisonSourceNetwork)GetValue(SourceNetworkBProperty);
    set => SetValue(SourceNetworkBProperty, value);
  }


  // Network

  public static readonly DependencyProperty NetworkAProperty =
    DependencyProperty.Register(
      "NetworkA",
      typeof(AlroVex.SI.Data.Network),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null)
    );

  /// <summary>
  /// Null means side A compares a standalone site; otherwise the site is taken from this network
  /// and its percentile setting is used.
  /// </summary>
  public AlroVex.SI.Data.Network NetworkA {
    get => (AlroVex.SI.Data.Network)GetValue(NetworkAProperty);
    set => SetValue(NetworkAProperty, value);
  }


  public static readonly DependencyProperty NetworkBProperty =
    DependencyProperty.Register(
      "NetworkB",
      typeof(AlroVex.SI.Data.Network),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null)
    );

  public AlroVex.SI.Data.Network NetworkB {
    get => (AlroVex.SI.Data.Network)GetValue(NetworkBProperty);
    set => SetValue(NetworkBProperty, value);
  }


  // Site

  public static readonly DependencyProperty SiteAProperty =
    DependencyProperty.Register(
      "SiteA",
      typeof(AlroVex.SI.Data.Site),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null)
    );

  public AlroVex.SI.Data.Site SiteA {
    get => (AlroVex.SI.Data.Site)GetValue(SiteAProperty);
    set => SetValue(SiteAProperty, value);
  }


  public static readonly DependencyProperty SiteBProperty =
    DependencyProperty.Register(
      "SiteB",
      typeof(AlroVex.SI.Data.Site),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null)
    );

  public AlroVex.SI.Data.Site SiteB {
    get => (AlroVex.SI.Data.Site)GetValue(SiteBProperty);
    set => SetValue(SiteBProperty, value);
  }


  // Site source

  public static readonly DependencyProperty SiteSourceAProperty =
    DependencyProperty.Register(
      "SiteSourceA",
      typeof(IEnumerable<Site>),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null)
    );

  public IEnumerable<Site> SiteSourceA {
    get => (IEnumerable<Site>)GetValue(SiteSourceAProperty);
    set => SetValue(SiteSourceAProperty, value);
  }


  public static readonly DependencyProperty SiteSourceBProperty =
    DependencyProperty.Register(
      "SiteSourceB",
      typeof(IEnumerable<Site>),
      typeof(SiteOutputComparisonDialog),
      new UIPropertyMetadata(null)
    );

  public IEnumerable<Site> SiteSourceB {
    get => (IEnumerable<Site>)GetValue(SiteSourceBProperty);
    set => SetValue(SiteSourceBProperty, value);
  }


  public static readonly DependencyProperty HasIncompatibleSitesProperty =
    DependencyProperty.Register(
      "HasIncompatibleSites",
      typeof(bool),
      typeof(SiteOutputComparisonDialog)
    );

  /// <summary>
  /// Set only by UpdateHasIncompatibleSites, and left unchanged while either project is null.
  /// </summary>
  public bool HasIncompatibleSites {
    get => (bool)GetValue(HasIncompatibleSitesProperty);
    set => SetValue(HasIncompatibleSitesProperty, value);
  }


  #endregion Dependency properties


  // Other project members

  AlroVex.SI.Data.SIProjectDB _otherProjectDB_A = null;
  /// <summary>
  /// Path of the file the user picked, recorded on the opened project after the copy has been made.
  /// </summary>
  string _otherProjectFile_A = null;
  /// <summary>
  /// Temporary copy that _otherProjectDB_A actually opens; it is deleted when that database is
  /// closed.
  /// </summary>
  string _tempFileName_A = null;
  AlroVex.SI.Data.SIProjectDB _otherProjectDB_B = null;
  string _otherProjectFile_B = null;
  string _tempFileName_B = null;

  /// <summary>
  /// Loaded here but not read in this class.
  /// </summary>
  string _strIsolatedSites;


  public SiteOutputComparisonDialog() {

    InitializeComponent();

    // TryFindResource returns null rather than throwing when the key is missing.
    _strIsolatedSites = TryFindResource("dialogtextDataComparison_IsolatedSites") as string;

    // Select another project as the initial 'data source' for both projects

    ProjectASourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject;
    // If this differs from the property default 0, the change callback runs now, but Project is
    // still null, so no file dialog opens and ProjectB stays null.
    ProjectBSourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject;

  }


  #region Dependency properties

  // Project

  private void ProjectPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    // This runs only on the first assignment (old value null) and only for a project with at least
    // one site; a later replacement leaves both sides as they are.
    if ((e.OldValue is null) && Project is not null && Project.AllSites.Any()) {

      radioBtnProjectACurrentProject.IsEnabled = true;
      // Setting the option triggers ProjectASourceOptionsPropertyChanged, which assigns ProjectA =
      // Project and so fills the network list for side A.
      ProjectASourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.ThisProject;

      radioBtnProjectBCurrentProject.IsEnabled = true;
      ProjectBSourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.ThisProject;

      // Standalone sites are the starting choice, so UpdateSiteSourceA lists the project's
      // compatible sites and selects one.
      SelectFromOptionA = (int)enumSIUIDataComparisonSelectFromOptions.IsolatedSites;
      SelectFromOptionB = (int)enumSIUIDataComparisonSelectFromOptions.IsolatedSites;

    }

  }


  // ProjectA

  private void ProjectASourceOptionsPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    // Values that match neither case leave ProjectA unchanged.
    switch ((enumSIUIDataComparisonProjectSourceOptions)ProjectASourceOptions) {
      case enumSIUIDataComparisonProjectSourceOptions.ThisProject:
        ProjectA = Project;
        break;
      case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
        // Ask for the other project only while the dialog is open and none has been opened yet
        if (Project != null && DialogResult == null && _otherProjectDB_A == null)
          OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
        // If the user cancelled the file dialog and nothing was opened earlier, ProjectA becomes
        // null and its network and site lists are cleared.
        ProjectA = _otherProjectDB_A == null ? null : _otherProjectDB_A.CurrentProject;
        break;
    }

  }


  // ProjectB

  private void ProjectBSourceOptionsPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    switch ((enumSIUIDataComparisonProjectSourceOptions)ProjectBSourceOptions) {
      case enumSIUIDataComparisonProjectSourceOptions.ThisProject:
        ProjectB = Project;
        break;
      case enumSIUIDataComparisonProjectSourceOptions.OtherProject:
        // Ask for the other project only while the dialog is open and none has been opened yet
        if (Project != null && DialogResult == null && _otherProjectDB_B == null)
          OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
        // A local assignment replaces any binding to ProjectA set up by the same-as-A check box.
        ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
        break;
    }

  }


  // SelectFromOptionA

  private void SelectFromOptionAPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    // Values that match neither case, such as the -1 default, change nothing.
    switch ((enumSIUIDataComparisonSelectFromOptions)SelectFromOptionA) {

      case enumSIUIDataComparisonSelectFromOptions.NetworkSites:

        // Configured as from the Network

        if (ProjectA == null) return;
        // Without a project or a picked network, NetworkA keeps its previous value;
        // SourceNetworkAPropertyChanged fills it in when a network is picked later.
        if (SourceNetworkA == null) return;
        NetworkA = SourceNetworkA.Network;
        UpdateSiteSourceA();
        break;

      case enumSIUIDataComparisonSelectFromOptions.IsolatedSites:

        // Configured as from isolated site

        NetworkA = null;
        // Even with NetworkA null, the list is rebuilt from ProjectA's compatible sites.
        UpdateSiteSourceA();
        break;

    }

  }


  // SelectFromOptionB

  private void SelectFromOptionBPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    switch ((enumSIUIDataComparisonSelectFromOptions)SelectFromOptionB) {

      case enumSIUIDataComparisonSelectFromOptions.NetworkSites:   // Configured as from the Network

        // Same early return as side A: NetworkB stays as it was until a network is picked.
        if (ProjectB == null) return;
        if (SourceNetworkB == null) return;
        NetworkB = SourceNetworkB.Network;
        UpdateSiteSourceB();
        break;

      case enumSIUIDataComparisonSelectFromOptions.IsolatedSites:   // Configured as from isolated site

        NetworkB = null;
        UpdateSiteSourceB();
        break;

    }

  }


  // checkBoxProjectBSameAsA

  private void checkBoxProjectBSameAsA_Checked(object sender, RoutedEventArgs e) {

    // Any earlier binding on ProjectB is removed first so that only one binding to ProjectA is
    // active.
    System.Windows.Data.BindingOperations.ClearBinding(
      this, ProjectBProperty
    );

    // With the dialog itself as the source, each later change of ProjectA reaches ProjectB and
    // runs ProjectBPropertyChanged for side B.
    System.Windows.Data.Binding b = new System.Windows.Data.Binding("ProjectA");
    b.Source = this;

    System.Windows.Data.BindingOperations.SetBinding(
      this, ProjectBProperty, b
    );

  }


  /// <summary>
  /// btnBrowseB_Click also comes through here, after a new file is opened, so that ProjectB takes
  /// the project just loaded.
  /// </summary>
  private void checkBoxProjectBSameAsA_Unchecked(object sender, RoutedEventArgs e) {

    // The binding to ProjectA is cleared, and ProjectB returns to the source chosen in
    // ProjectBSourceOptions.
    System.Windows.Data.BindingOperations.ClearBinding(
      this, ProjectBProperty
    );
    // With OtherProject selected and no database open, ProjectB becomes null.
    if ((enumSIUIDataComparisonProjectSourceOptions)ProjectBSourceOptions == enumSIUIDataComparisonProjectSourceOptions.OtherProject) {
      ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;
    } else if ((enumSIUIDataComparisonProjectSourceOptions)ProjectBSourceOptions == enumSIUIDataComparisonProjectSourceOptions.ThisProject) {
      ProjectB = Project;
    }

  }



  // NetworkSourceA

  // Release the networks held by the items of cboboxNetworkA and reset its ItemsSource; the site source is cleared
  // only while the dialog is still open.

  private void ClearItemsSource_ProjectA() {

    // Setting each wrapper's Network to null drops its reference to the old project's network
    // before the list is emptied.
    if (cboboxNetworkA.ItemsSource != null) {
      List<DataComparisonSourceNetwork> lst =
        cboboxNetworkA.ItemsSource as List<DataComparisonSourceNetwork>;

      if (lst != null) {
        lst.ForEach(i => i.Network = null);
        lst.Clear();
      }
      cboboxNetworkA.ItemsSource = null;
    }

    // Once the dialog has a result, SiteSourceA keeps its last value.
    if (DialogResult == null)
      SiteSourceA = null;

  }


  private void ProjectAPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    // Clearing runs before the null check, so the old project's networks are released even when
    // ProjectA has been set to null.
    ClearItemsSource_ProjectA();

    if (ProjectA == null) return;

    // Get the ProjectA's compatible Networks.

    List<DataComparisonSourceNetwork> lst = ProjectA.SortedOutputCompatibleNetworks.Select(
      n => new DataComparisonSourceNetwork() { Network = n, Name = n.Name }
    ).ToList<DataComparisonSourceNetwork>();

    // Each network is wrapped with its name, and the list keeps the order of
    // SortedOutputCompatibleNetworks.
    cboboxNetworkA.ItemsSource = lst;

    // Update the SelectedIndex of cboboxNetworkA

    cboboxNetworkA.SelectedIndex = cboboxNetworkA.Items.Count > 0 ? 0 : -1;

    // The flag is recomputed here, and again from side B, because it covers both projects.
    UpdateHasIncompatibleSites();

  }


  // NetworkSourceB

  private void ClearItemsSource_ProjectB() {

    if (cboboxNetworkB.ItemsSource != null) {
      List<DataComparisonSourceNetwork> lst =
        cboboxNetworkB.ItemsSource as List<DataComparisonSourceNetwork>;

      if (lst != null) {
        lst.ForEach(i => i.Network = null);
        lst.Clear();
      }
      cboboxNetworkB.ItemsSource = null;
    }

    if (DialogResult == null)
      SiteSourceB = null;

  }


  private void ProjectBPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    // Same order as side A: release the old networks first, then rebuild from the new ProjectB.
    ClearItemsSource_ProjectB();

    if (ProjectB == null) return;

    // Get the ProjectB's compatible Networks.

    List<DataComparisonSourceNetwork> lst = ProjectB.SortedOutputCompatibleNetworks.Select(
      n => new DataComparisonSourceNetwork() { Network = n, Name = n.Name }
    ).ToList<DataComparisonSourceNetwork>();

    cboboxNetworkB.ItemsSource = lst;

    // Update the SelectedIndex of cboboxNetworkB

    cboboxNetworkB.SelectedIndex = cboboxNetworkB.Items.Count > 0 ? 0 : -1;

    UpdateHasIncompatibleSites();
  }


  // DataNetworkSourceSourceA

  private void SourceNetworkAPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    // Picking a network before a project exists, or clearing the pick, changes nothing.
    if (ProjectA == null) return;
    if (SourceNetworkA == null) return;

    // In standalone-sites mode, the pick is stored but NetworkA stays null, so the site list still
    // shows the project's standalone sites.
    if (SelectFromOptionA == (int)enumSIUIDataComparisonSelectFromOptions.IsolatedSites)
      NetworkA = null;
    else
      NetworkA = SourceNetworkA.Network;

    UpdateSiteSourceA();

  }



  // DataNetworkSourceSourceB

  private void SourceNetworkBPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {

    if (ProjectB == null) return;
    if (SourceNetworkB == null) return;

    // Same rule as side A: the network is used only when the select-from option asks for network
    // sites.
    if (SelectFromOptionB == (int)enumSIUIDataComparisonSelectFromOptions.IsolatedSites)
      NetworkB = null;
    else
      NetworkB = SourceNetworkB.Network;

    UpdateSiteSourceB();

  }


  #endregion Dependency properties



  #region Update site sources

  // UpdateSiteSourceA

  private void UpdateSiteSourceA() {

    // Both lists show the same sites when the same project is used in standalone mode on both
    // sides, or when the same network is used on both sides.
    bool b = false; // Set when both lists show the same sites, so that a site other than the one of list B is selected


    if (NetworkA == null) {
      // A null ProjectA leaves SiteSourceA null.
      SiteSourceA = ProjectA?.SortedOutputCompatibleSites;
      if (ProjectA == ProjectB && NetworkB == null) b = true;
    } else {
      // A deferred query over the network's sorted sites that keeps only those whose
      // IsOutputDataCompatible is true; it is evaluated again each time it is enumerated.
      SiteSourceA = from nws in NetworkA.SortedNetworkSites select nws.Site into s where s.IsOutputDataCompatible == true select s;
      // NetworkA is not null on this branch, so equality means both sides use one network.
      if (NetworkA == NetworkB) b = true;
    }


    // Reset listBoxSiteA selected index

    if (b == false)
      listBoxSiteA.SelectedIndex = listBoxSiteA.Items.Count > 0 ? 0 : -1;
    else if (listBoxSiteA.Items.Count <= 0)
      listBoxSiteA.SelectedIndex = -1;
    else if (listBoxSiteB.SelectedIndex != 0)
      listBoxSiteA.SelectedIndex = 0;
    else
      listBoxSiteA.SelectedIndex = listBoxSiteA.Items.Count > 1 ? 1 : -1;

  }


  // UpdateSiteSourceB

  private void UpdateSiteSourceB() {

    // Mirrors UpdateSiteSourceA so that whichever side is refreshed last moves away from the other
    // side's selected site.
    bool b = false; // Set when both lists show the same sites, so that a site other than the one of list A is selected


    if (NetworkB == null) {
      SiteSourceB = ProjectB?.SortedOutputCompatibleSites;
      if (ProjectA == ProjectB && NetworkA == null) b = true;
    } else {
      // The same compatibility filter as for side A, applied to NetworkB's sorted sites.
      SiteSourceB = from nws in NetworkB.SortedNetworkSites select nws.Site into s where s.IsOutputDataCompatible == true select s;
      if (NetworkA == NetworkB) b = true;
    }


    // Reset listBoxSiteB selected index

    if (b == false)
      listBoxSiteB.SelectedIndex = listBoxSiteB.Items.Count > 0 ? 0 : -1;
    else if (listBoxSiteB.Items.Count <= 0)
      listBoxSiteB.SelectedIndex = -1;
    else if (listBoxSiteA.SelectedIndex != 0)
      listBoxSiteB.SelectedIndex = 0;
    else
      listBoxSiteB.SelectedIndex = listBoxSiteB.Items.Count > 1 ? 1 : -1;

  }


  #endregion Update site sources



  #region Update data compatibilities

  // HasIncompatibleSites related member

  private void UpdateHasIncompatibleSites() {

    // With only one project known, the previous value is kept.
    if (ProjectA == null || ProjectB == null) return;

    // True as soon as one site in either project has IsOutputDataCompatible equal to false; the
    // two projects may be the same object.
    HasIncompatibleSites = ProjectA.AllSites.Any(s => s.IsOutputDataCompatible == false) || ProjectB.AllSites.Any(s => s.IsOutputDataCompatible == false);

  }


  #endregion Update data compatibilities



  #region Select Other project and clear

  // OpenOtherProjectDB  

  private void OpenOtherProjectDB(
    ref AlroVex.SI.Data.SIProjectDB otherProjectDB,
    ref string otherProjectFile,
    ref string tempFileName
  ) {

    // The caller's fields are passed by ref, so one method serves both sides and updates their
    // database, file path and temporary copy in place.
    FileInfo temp;

    Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();

    ofd.Multiselect = false;
    ofd.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as String;

    bool? result = ofd.ShowDialog();

    // If the dialog is cancelled, any database already open for this side stays open and
    // unchanged.
    if (result != true) return;

    // The previous database and its temporary copy are released only after a new file has been
    // picked.
    if (otherProjectDB != null)
      CloseOtherProjectDB(ref otherProjectDB, tempFileName);

    otherProjectFile = ofd.FileName;

    // The chosen file itself is never opened; a copy in a temporary file is opened instead.
    tempFileName = TempFilesManager.AllocateTransitoryTempFile();

    try {
      // The copy overwrites any existing file of that name.
      File.Copy(otherProjectFile, tempFileName, true);

      temp = new FileInfo(tempFileName);

      // File.Copy carries the read-only attribute over to the copy, so the flag is removed before
      // the database is opened.
      if (temp.IsReadOnly == true) {
        temp.IsReadOnly = false;
      }

      // Assigned only if opening succeeds, so after a failure otherProjectDB is null, because any
      // earlier database was already closed above.
      otherProjectDB =
        SIProjectDB.OpenSIProjectDB(tempFileName, false);
    } catch (Exception ex) {
      // The temporary copy is removed and the message is shown; the side's project then resolves
      // to null in the caller.
      TempFilesManager.DeleteTransitoryTempFile(tempFileName);
      ShowWarningMessage(ex.Message);
      return;
    }

    // The project records the user's file path rather than the path of the temporary copy.
    if (otherProjectDB.CurrentProject != null)
      otherProjectDB.CurrentProject.OriginalProjectFileFullPath = otherProjectFile;

  }


  private void CloseOtherProjectDB(
    ref AlroVex.SI.Data.SIProjectDB otherProjectDB,
    string tempFileName
  ) {

    // Errors from Dispose are swallowed so that the temporary file is still deleted and the
    // caller's field is still reset.
    try {
      otherProjectDB.Dispose();
    } catch {
    }

    TempFilesManager.DeleteTransitoryTempFile(tempFileName);

    // Through ref, the caller's field is set to null, so a later source-option change opens a file
    // again.
    otherProjectDB = null;

  }


  #endregion Select Other project and clear



  #region Commands Handlers

  // btnBrowseA_Click

  private void btnBrowseA_Click(object sender, RoutedEventArgs e) {

    // Unlike the source-option path, this always shows the file dialog, even when a database is
    // already open for side A.
    OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
    // A cancelled dialog leaves the old database in place, and assigning the same project again
    // fires no change callback.
    ProjectA = _otherProjectDB_A == null ? null : _otherProjectDB_A.CurrentProject;

  }


  private void btnBrowseB_Click(object sender, RoutedEventArgs e) {

    OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);

    // Unchecking runs checkBoxProjectBSameAsA_Unchecked, which removes the binding and assigns
    // ProjectB from the source option, picking up the database just opened.
    if (checkBoxProjectBSameAsA.IsChecked == true)
      checkBoxProjectBSameAsA.IsChecked = false;
    else
      ProjectB = _otherProjectDB_B == null ? null : _otherProjectDB_B.CurrentProject;

  }


  private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e) {

    int percentA;
    int percentB;

    bool hasOutputA;
    bool hasOutputB;
    // The owner is marked as edited only if it is a MasterDialog and all checks pass.
    Controls.MasterDialog md = Owner as Controls.MasterDialog;


    // Checks run in a fixed order and each failure shows one warning and returns; the dialog stays
    // open.
    if (SiteA == null) { ShowWarningMessage(TryFindResource("reportSiteOutputComparisonSiteSelectionMESSAGE") as String); return; }
    if (SiteB == null) { ShowWarningMessage(TryFindResource("reportSiteOutputComparisonSiteSelectionMESSAGE") as String); return; }


    // A network's percentile setting takes precedence; a standalone site uses its own model
    // setting.
    percentA = NetworkA == null ? SiteA.ModelSetting.PercentileQueueForCalculation : NetworkA.PercentileQueueForCalculation;
    percentB = NetworkB == null ? SiteB.ModelSetting.PercentileQueueForCalculation : NetworkB.PercentileQueueForCalculation;


    // Standalone sites on both sides have null networks, so picking the same standalone site twice
    // is refused, while one site compared inside two different networks is allowed.
    if (NetworkA == NetworkB && SiteA == SiteB) { ShowWarningMessage(TryFindResource("reportSiteOutputComparisonSameSiteMESSAGE") as String); return; }


    // Licensing: number of network sites

    if (
      (NetworkA != null && !ai.IsWithinSiteLimit(NetworkA.NetworkSites.Count, false))
      ||
      (NetworkB != null && !ai.IsWithinSiteLimit(NetworkB.NetworkSites.Count, false))
    ) {

      // For a network outside the allowed site count, the message depends on the license: PLUS
      // type first, then any category other than Educational, and finally the Educational text.
      if (
        ((enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(
          LicenseManagerSingleton.SILicenseTypeProperty
         )
        ) == enumSILicenseType.PLUS
      ) {
        ShowLicensingWarningMessage(string.Format(
          Application.Current.TryFindResource("stringLicensingPLUSCheckNumOfSitesNetworkOutputCompareText") as string
        ));
        return;
      }

      if (
        ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(
          LicenseManagerSingleton.LicenseCategoryProperty
         )
        )
        !=
        enumSSLicenseCategory.Educational
      ) {
        ShowLicensingWarningMessage(string.Format(
          Application.Current.TryFindResource("stringLicensingNETWORKCheckNumOfSitesText") as string
        ));
        return;
      }

      ShowLicensingWarningMessage(ai.FormatSiteLimitText("stringLicensingEduNWCheckNumOfSitesNetworkOutputCompareText"));
      return;
    }


    // Sites with different units are not compared.
    if (SiteA.Units != SiteB.Units) { ShowWarningMessage(TryFindResource("reportSiteOutputComparisonUnitsMESSAGE") as String); return; }


    // Check output data  

    hasOutputA = NetworkA == null
        ? SiteA.HasOutputset
        : NetworkA.HasNetworkOutput;

    hasOutputB = NetworkB == null
        ? SiteB.HasOutputset
        : NetworkB.HasNetworkOutput;

    // Names longer than 30 characters are cut short; for example, a 45-character name shows its
    // first 30 characters followed by "...".
    if (!hasOutputA && hasOutputB) { ShowWarningMessage(string.Format(TryFindResource("reportNetworkSiteOutputComparisonSiteSelectionNoOutputMessage1") as string, SiteA.Name.Length > 30 ? SiteA.Name.Remove(30) + "..." : SiteA.Name)); return; }

    if (hasOutputA && !hasOutputB) { ShowWarningMessage(string.Format(TryFindResource("reportNetworkSiteOutputComparisonSiteSelectionNoOutputMessage2") as string, SiteB.Name.Length > 30 ? SiteB.Name.Remove(30) + "..." : SiteB.Name)); return; }

    if (!hasOutputA && !hasOutputB) {

      // When neither side has output, the message depends on the mix: two standalone sites, one
      // standalone and one network site, or two network sites.
      if (NetworkA == null && NetworkB == null) { ShowWarningMessage(TryFindResource("reportNetworkSiteOutputComparisonSiteSelectionNoOutputMessage_S_S") as String); return; }

      if (NetworkA == null || NetworkB == null) { ShowWarningMessage(TryFindResource("reportNetworkSiteOutputComparisonSiteSelectionNoOutputMessage_S_NS") as String); return; }

      ShowWarningMessage(TryFindResource("reportNetworkSiteOutputComparisonSiteSelectionNoOutputMessage_NS_NS") as String);
      return;

    }


    // This is only a warning: after it is shown, the dialog still closes with OK. A value of 50 is
    // labelled as the average.
    if (percentA != percentB) {
      ShowWarningMessage(string.Format(

        (TryFindResource("reportSiteOutputComparisonPercentBackOfQueueMESSAGE") as string),
        SiteA.Name,
        percentA, percentA == 50 ? " (Average)" : "",
        SiteB.Name,
        percentB, percentB == 50 ? " (Average) " : ""

      ));
    }


    if (md != null)
      md.DialogEdited = true;

    // Setting DialogResult makes ClearItemsSource keep the site sources during closing, and tells
    // OnClosed that OK was chosen.
    DialogResult = true;

    Close();

  }


  private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) {

    // A false result makes OnClosed close any other project that was opened.
    DialogResult = false;

    Close();

  }

  #endregion Commands Handlers



  #region On closed

  /// <summary>
  /// OnClosed runs after the close, so DialogResult already holds the result from OK or Cancel.
  /// </summary>
  protected override void OnClosed(EventArgs e) {

    // Close the other project dbs, unless OK was hit and the project is kept for the comparison

    if (_otherProjectDB_A != null)
      if (DialogResult != true || ProjectA == null || ProjectA != _otherProjectDB_A.CurrentProject)
        CloseOtherProjectDB(ref _otherProjectDB_A, _tempFileName_A);

    // A database stays open only if OK was chosen and side B still shows that database's current
    // project; side A follows the same rule.
    if (_otherProjectDB_B != null)
      if (DialogResult != true || ProjectB == null || ProjectB != _otherProjectDB_B.CurrentProject)
        CloseOtherProjectDB(ref _otherProjectDB_B, _tempFileName_B);


    // Clear the ItemsSource

    ClearItemsSource_ProjectA();
    // Items are cleared after the databases are closed, releasing the network references held by
    // the combo box wrappers.
    ClearItemsSource_ProjectB();

    base.OnClosed(e);

  }


  #endregion On closed



  #region Auxiliaries

  /// <summary>
  /// The warning is owned by the application's main window rather than by this dialog.
  /// </summary>
  private void ShowWarningMessage(string msg) {

    {
      MessageBox.Show(
        Application.Current.MainWindow, msg,
        TryFindResource("msgboxtextWarningCaption") as string,
        MessageBoxButton.OK, MessageBoxImage.Warning
      );
    }

  }


  /// <summary>
  /// Unlike ShowWarningMessage, this message box has no owner window.
  /// </summary>
  private void ShowLicensingWarningMessage(string msg) {

    {
      MessageBox.Show(
        msg,
        TryFindResource("msgboxtextLicensingWarningCaption") as string,
        MessageBoxButton.OK, MessageBoxImage.Warning
      );
    }

  }

  #endregion Auxiliaries


  private void dialog_Loaded(object sender, RoutedEventArgs e) {
  }
}
