/*
 * Lets the user pick network templates from the resource repository, previews each one's layout
 * and imports the chosen ones into the main window's project in the background. The constructor
 * fills the two target-folder combo boxes and the template group list, then selects a group; that
 * change calls RefreshTemplates, which filters the repository and has GenerateTemplateLayouts open
 * a temporary copy of each template database to build preview brushes. OK closes the dialog and
 * passes the selected items to a BackgroundWorker, whose DoWork clones sites and then networks
 * into the project. Every project or control access from the worker goes through the dispatcher,
 * and progress goes to the main window's status bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class SelectNetworkTemplateDialog : GeneralPurposeModelDialog
    {
        #region Local Variables

        /// <summary>
        /// Created and wired in the constructor and started only from commandOk_Executed, so each
        /// dialog instance runs at most one import.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _backgroundWorker = null;
        /// <summary>
        /// Taken from the main window when the dialog is built and used to fill the folder combo
        /// boxes; the import itself fetches the project again on the UI thread.
        /// </summary>
        private SI.Data.Project Project;
        private SiteFolder currentSiteFolder;
        private NetworkFolder currentNetworkFolder;
        /// <summary>
        /// Filled once by PopulateTemplateTypes with five group entries, all using the same
        /// 16-pixel icon.
        /// </summary>
        private ObservableCollection<TemplateGroupDataItem> _templateGroups = new ObservableCollection<TemplateGroupDataItem>();

        #endregion

        #region Public Properties

        public SiteFolder CurrentSiteFolder
        {
            get
            {
                return currentSiteFolder;
            }
            set
            {
                currentSiteFolder = value;
                // Items hold the create-new text at index 0, then a separator and the folders when
                // any exist. A folder not in the list gives IndexOf -1, which Math.Max turns into
                // 0, so the create-new entry is selected.
                cbSelectedSiteFolder.SelectedIndex = Math.Max(cbSelectedSiteFolder.Items.IndexOf(CurrentSiteFolder), 0);
            }
        }

        public NetworkFolder CurrentNetworkFolder
        {
            get
            {
                return currentNetworkFolder;
            }
            set
            {
                currentNetworkFolder = value;
                // Same rule as the site folder setter: an unknown or null folder falls back to the
                // create-new entry at index 0.
                cbSelectedNetworkFolder.SelectedIndex = Math.Max(cbSelectedNetworkFolder.Items.IndexOf(CurrentNetworkFolder), 0);
            }
        }

        public ObservableCollection<TemplateGroupDataItem> TemplateGroups
        {
            get { return _templateGroups; }
            private set { _templateGroups = value; }
        }

        /// <summary>
        /// The change callback calls RefreshTemplates, so picking a group refilters and rebuilds
        /// the previews. The default is null, so assigning null never triggers it.
        /// </summary>
        public static DependencyProperty SelectedTemplateGroupProperty
            = DependencyProperty.Register("SelectedTemplateGroup", typeof(TemplateGroupDataItem),
            typeof(SelectNetworkTemplateDialog), new PropertyMetadata(null,
                (s, e) => ((SelectNetworkTemplateDialog)s).OnSelectedTemplateGroupChanged(e)));
        public TemplateGroupDataItem SelectedTemplateGroup
        {
            get { return (TemplateGroupDataItem)GetValue(SelectedTemplateGroupProperty); }
            set { SetValue(SelectedTemplateGroupProperty, value); }
        }

        /// <summary>
        /// Set by RefreshTemplates, either as an array of all repository networks or as a
        /// name-ordered query, and read by GenerateTemplateLayouts.
        /// </summary>
        public static DependencyProperty TemplatesProperty
            = DependencyProperty.Register("Templates", typeof(IEnumerable<Repository_network>),
            typeof(SelectNetworkTemplateDialog));
        public IEnumerable<Repository_network> Templates
        {
            get { return (IEnumerable<Repository_network>)GetValue(TemplatesProperty); }
            set { SetValue(TemplatesProperty, value); }
        }

        public static DependencyProperty SelectedTemplateProperty
            = DependencyProperty.Register("SelectedTemplate", typeof(Repository_network),
            typeof(SelectNetworkTemplateDialog), new PropertyMetadata((s, e) => ((SelectNetworkTemplateDialog)s).OnSelectedTemplateChanged(e)));
        public Repository_network SelectedTemplate
        {
            get { return (Repository_network)GetValue(SelectedTemplateProperty); }
            set { SetValue(SelectedTemplateProperty, value); }
        }

        /// <summary>
        /// Holds the model looked up from the user's model signature on each refresh; its Usermodel
        /// flag chooses which signature templates must match.
        /// </summary>
        public static readonly DependencyProperty SoftwareSetupProperty
            = DependencyProperty.Register("SoftwareSetup", typeof(Model), typeof(SelectNetworkTemplateDialog), new PropertyMetadata(null));
        public Model SoftwareSetup
        {
            get { return (Model)GetValue(SoftwareSetupProperty); }
            set { SetValue(SoftwareSetupProperty, value); }
        }

        /// <summary>
        /// Thumbnail edge length in device-independent units; DisplayMode_SelectionChanged sets
        /// 200, 300 or 400 for the tile modes, and 300 is also the default.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty
            = DependencyProperty.Register("ThumbnailSize", typeof(double), typeof(SelectNetworkTemplateDialog), new PropertyMetadata(300.0));
        public double ThumbnailSize
        {
            get { return (double)GetValue(ThumbnailSizeProperty); }
            set { SetValue(ThumbnailSizeProperty, value); }
        }

        /// <summary>
        /// A 1.5-star width for the list modes and an auto width for the tile modes.
        /// </summary>
        public static readonly DependencyProperty PreviewColumnWidthProperty =
            DependencyProperty.Register("PreviewColumnWidth", typeof(GridLength), typeof(SelectNetworkTemplateDialog), new PropertyMetadata(new GridLength(1.5, GridUnitType.Star)));
        public GridLength PreviewColumnWidth
        {
            get { return (GridLength)GetValue(PreviewColumnWidthProperty); }
            set { SetValue(PreviewColumnWidthProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: Project must be read before the folder combos are filled, and the
        /// group list must exist before SelectedTemplateGroup is set. That assignment runs
        /// RefreshTemplates through the property callback. If no group has the requested type,
        /// FirstOrDefault gives null, which equals the default, so no refresh happens.
        /// </summary>
        public SelectNetworkTemplateDialog(enumSINetworkTemplateGroups templateGroup = enumSINetworkTemplateGroups.MimeviaMainNetworksTemplates)
        {
            InitializeComponent();
            Project = ((MainWindow)Application.Current.MainWindow).Project;
            PopulateNetworkFolders();
            PopulateSiteFolders();
            PopulateTemplateTypes();
            SelectedTemplateGroup = TemplateGroups.FirstOrDefault(t => t.TemplateType == templateGroup);
            // WorkerReportsProgress must be true, or the ReportProgress calls in DoWork would
            // throw InvalidOperationException.
            _backgroundWorker = new System.ComponentModel.BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_backgroundWorker_DoWork);
            _backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            _backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(_backgroundWorker_ProgressChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Populates the network template types.
        /// </summary>
        private void PopulateTemplateTypes()
        {
            TemplateGroups.Add(new TemplateGroupDataItem(enumSINetworkTemplateGroups.All_Templates, new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/images/NETWORK_Template 16.png", UriKind.Relative))));
            TemplateGroups.Add(new TemplateGroupDataItem(enumSINetworkTemplateGroups.MimeviaMainNetworksTemplates, new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/images/NETWORK_Template 16.png", UriKind.Relative))));
            TemplateGroups.Add(new TemplateGroupDataItem(enumSINetworkTemplateGroups.UserNetworksTemplates, new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/images/NETWORK_Template 16.png", UriKind.Relative))));
            TemplateGroups.Add(new TemplateGroupDataItem(enumSINetworkTemplateGroups.UserSiteTemplates, new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/images/NETWORK_Template 16.png", UriKind.Relative))));
            TemplateGroups.Add(new TemplateGroupDataItem(enumSINetworkTemplateGroups.ExampleNetworkTemplates, new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/images/NETWORK_Template 16.png", UriKind.Relative))));
        }

        /// <summary>
        /// Builds the item list as the localized create-new text, then a separator and the
        /// project's sorted network folders only when there are any. Items that are not
        /// NetworkFolder instances make the import create new folders.
        /// </summary>
        private void PopulateNetworkFolders()
        {
            // First the entry for creating a new folder
            cbSelectedNetworkFolder.Items.Add(TryFindResource("dialogtextSelectNetworkTemplateCreateNew") as string);
            // Then the existing folders of the project, if there are any
            if (Project.SortedNetworkFolders.Count() > 0)
            {
                cbSelectedNetworkFolder.Items.Add(new Separator());
                foreach (var networkFolder in Project.SortedNetworkFolders)
                {
                    cbSelectedNetworkFolder.Items.Add(networkFolder);
                }
            }
            // Finally, we select th first element as the selected one
            cbSelectedNetworkFolder.SelectedIndex = Math.Max(cbSelectedSiteFolder.Items.IndexOf(CurrentNetworkFolder), 0);
        }

        /// <summary>
        /// Same layout as the network folder list: create-new text first, then a separator and the
        /// sorted site folders when the project has any.
        /// </summary>
        private void PopulateSiteFolders()
        {
            // First the entry for creating a new folder
            cbSelectedSiteFolder.Items.Add(TryFindResource("dialogtextSelectNetworkTemplateCreateNew") as string);
            // Then the existing folders of the project, if there are any
            if (Project.SortedSiteFolders.Count() > 0)
            {
                cbSelectedSiteFolder.Items.Add(new Separator());
                foreach (var siteFolder in Project.SortedSiteFolders)
                {
                    cbSelectedSiteFolder.Items.Add(siteFolder);
                }
            }
            // Finally, we select th first element as the selected one
            cbSelectedSiteFolder.SelectedIndex = Math.Max(cbSelectedSiteFolder.Items.IndexOf(CurrentSiteFolder), 0);
        }

        #endregion

        #region Event Handlers

        private void OnSelectedTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs for every change of the selected group, including the first assignment in the
        /// constructor.
        /// </summary>
        private void OnSelectedTemplateGroupChanged(DependencyPropertyChangedEventArgs e)
        {
            RefreshTemplates();
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, here the UI thread, so the
        /// main window's properties can be set directly. UserState carries the formatted progress
        /// text built in DoWork.
        /// </summary>
        private void _backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;
            w.ApplicationStatusText = e.UserState as string;
            w.ApplicationOperationProgressPercentage = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs whether the import finished, returned early or threw. It always sets the status
        /// back to Ready and the progress to zero. An exception thrown in DoWork arrives here as
        /// e.Error and is shown in an error box.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            MainWindow w = Application.Current.MainWindow as MainWindow;
            w.ApplicationStatus = (int)enumApplicationStatus.Ready;
            w.ApplicationOperationProgressPercentage = 0;
            if (e.Error != null)
            {
                MessageBox.Show(w, e.Error.Message, TryFindResource("msgboxtextErrorCaption") as string,
                        MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Runs on a worker thread. Templates are grouped by database file so each file is copied
        /// and opened once. In each file, the used sites are cloned into the project before the
        /// networks that reference them.
        /// </summary>
        private void _backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            IEnumerable<Repository_network> argument = e.Argument as IEnumerable<Repository_network>;
            // A null or empty argument ends the work at once; RunWorkerCompleted still resets the
            // status.
            if (argument == null || !argument.Any()) return;
            int newNetworkTotal = argument.Count();
            MainWindow win = null;
            SI.Data.Project project = null;
            string stringFormatImportNetworkTemplateProgress = "";

            // Invoke is synchronous, so win, project and the format string are set before the loop
            // reads them. Resource lookup and main window access must happen on the UI thread.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
            {
                win = Application.Current.MainWindow as MainWindow;
                project = win.Project;
                stringFormatImportNetworkTemplateProgress = FindResource("stringFormatImportNetworkTemplateProgress") as string;
            }));

            int newNetworkProgressCount = 0;
            // Counts networks across all files, starting at 1, for the "n of total" part of the
            // progress text.
            int newNetworkGlobalCount = 1;
            foreach (var group in argument.GroupBy(o => o.File_path))
            {
                // This file's share of the 0 to 100 progress range. With 10 templates in total and
                // 4 in this file, it is 4 / 10 * 100 = 40. Convert.ToInt32 rounds, so three files
                // of one template each get 33 apiece and the running total reaches 99.
                int templatesToImport = System.Convert.ToInt32((System.Convert.ToDouble(group.Count()) / System.Convert.ToDouble(newNetworkTotal) * 100));
                // The file is first looked up in the resource database folder, then next to the
                // executing assembly. If it is in neither place, the first path is reported and
                // the whole file group is skipped.
                string oriDbAbsolutePath = Path.Combine(SIResourceManager.ResourceDatabaseFolder, group.Key);
                if (!File.Exists(oriDbAbsolutePath))
                {
                    // Glue the path of the current executing assembly to name of the original database, so 
                    // we get the absolute path of the database shipped with the application
                    string originalDBAbsolutePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), group.Key);
                    if (!File.Exists(originalDBAbsolutePath))
                    {
                        MessageBox.Show(string.Format(TryFindResource("stringFormatFileNotExist") as string, oriDbAbsolutePath), TryFindResource("msgboxtextErrorCaption") as string);
                        continue;
                    }
                    oriDbAbsolutePath = originalDBAbsolutePath;
                }
                // The template is opened from a temporary copy, and the copy is overwritten if it
                // already exists.
                string transitoryDbName = TempFilesManager.AllocateTransitoryTempFile();
                File.Copy(oriDbAbsolutePath, transitoryDbName, true);
                FileInfo originalDBFileInfo = new FileInfo(transitoryDbName);
                // The copy can keep the source's read-only attribute, which is cleared before the
                // database is opened.
                if (originalDBFileInfo.IsReadOnly)
                    originalDBFileInfo.IsReadOnly = false;
                using (SIProjectDB templateDb = SIProjectDB.OpenSIProjectDB(transitoryDbName, false))
                {
                    // Every network in the template database whose name matches one of this file's
                    // selected templates.
                    List<SI.Data.Network> networks = templateDb.CurrentProject.AllNetworks.Where(n => group.Any(t => t.Name == n.Name)).ToList();
                    List<SI.Data.Site> sites = new List<SI.Data.Site>();
                    Dictionary<SI.Data.Site, SI.Data.Site> clonedSites = new Dictionary<SI.Data.Site, SI.Data.Site>();

                    // Collect the sites used by the networks to import
                    foreach (var network in networks.OrderBy(n => n.NetworkFolderPosition).ThenBy(n => n.Position))
                    {
                        foreach (var networkSite in network.SortedNetworkSites)
                        {
                            if (!sites.Contains(networkSite.Site))
                                sites.Add(networkSite.Site);
                        }
                    }

                    List<SiteFolder> siteFolders = sites.Select(s => s.SiteFolder).Distinct().OrderBy(f => f.Position).ToList();
                    List<NetworkFolder> networkFolders = networks.Select(n => n.NetworkFolder).Distinct().OrderBy(f => f.Position).ToList();
                    // Splits the file's share into sites + 1 steps. With a share of 40 and 3 sites
                    // each step is 10, so site reports reach at most 30. The last step is covered
                    // only when newNetworkProgressCount advances by 40 after the networks.
                    double progressPerSite = System.Convert.ToDouble(templatesToImport) / System.Convert.ToDouble(sites.Count + 1);
                    // The user's naming and ID suffix options are read once per file and passed to
                    // every add call below.
                    int namingSuffixOption = UserSettingsManager.UserOptions.Naming_suffix_option;
                    int idSuffixOption = UserSettingsManager.UserOptions.ID_suffix_option;
                    enumSIIDSeparatorOptions idSeparatorOption = UserSettingsManager.UserOptions.ID_separator_option;
                    int importedSites = 0;

                    // Import the sites, folder by folder
                    foreach (var oriSiteFolder in siteFolders)
                    {
                        SiteFolder targetFolder = null;
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            // The combo box selection is read at import time on the UI thread. If
                            // an existing folder is selected, sites from every original folder go
                            // into it. Otherwise, for the create-new text or the separator, one
                            // new folder is created per original folder, named after it.
                            targetFolder = cbSelectedSiteFolder.SelectedItem is SiteFolder
                                ? cbSelectedSiteFolder.SelectedItem as SiteFolder
                                : project.AddNewSiteFolder(oriSiteFolder.Name);
                            win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                        }));

                        foreach (var site in sites.Where(s => s.SiteFolder == oriSiteFolder).OrderBy(s => s.Position))
                        {
                            // Reports progress for the sites finished before this one. The same
                            // value is reported again after the add, and it only grows once
                            // importedSites increments.
                            worker.ReportProgress(newNetworkProgressCount + (int)(importedSites * progressPerSite),
                                string.Format(stringFormatImportNetworkTemplateProgress, group.First().Name, newNetworkGlobalCount, newNetworkTotal));
                            // The clone is made on the worker thread, but it is finished and added
                            // to the project inside the dispatcher call, on the UI thread.
                            SI.Data.Site siteCloned = site.Clone(null);
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                            {
                                siteCloned.UpdateModifiedInfo();
                                siteCloned.IsNewCreated = true;
                                // The clone is marked new and added with the original site's model
                                // and the suffix and ID options, into the chosen target folder.
                                project.AddExternalSite(siteCloned, site.Model, namingSuffixOption, targetFolder, idSuffixOption, idSeparatorOption);
                                win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            }));
                            worker.ReportProgress(newNetworkProgressCount + (int)(importedSites * progressPerSite),
                                string.Format(stringFormatImportNetworkTemplateProgress, group.First().Name, newNetworkGlobalCount, newNetworkTotal));
                            // Maps each original site to its clone; the network cloning below
                            // takes this map.
                            clonedSites.Add(site, siteCloned);
                            importedSites++;
                        }
                    }

                    // Import the networks, folder by folder, linked to the cloned sites
                    foreach (var oriNetworkFolder in networkFolders)
                    {
                        NetworkFolder targetNetworkFolder = null;
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            // Same target rule as the site folders: either the selected existing
                            // network folder, or a new folder per original network folder.
                            targetNetworkFolder = cbSelectedNetworkFolder.SelectedItem is NetworkFolder
                                ? cbSelectedNetworkFolder.SelectedItem as NetworkFolder
                                : project.AddNewNetworkFolder(oriNetworkFolder.Name);
                            win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                        }));

                        // Within a folder, networks are imported in name order, not by their
                        // stored position.
                        foreach (var network in networks.Where(nw => nw.NetworkFolder == oriNetworkFolder).OrderBy(n => n.Name))
                        {
                            // importedSites now equals the site count, so every network report
                            // stays at the value reached after the last site. The share only moves
                            // on when the next file group starts.
                            worker.ReportProgress(newNetworkProgressCount + (int)(importedSites * progressPerSite),
                                string.Format(stringFormatImportNetworkTemplateProgress, network.Name, newNetworkGlobalCount, newNetworkTotal));
                            // Receives the original-to-clone site map, so the new network can be
                            // tied to the sites just added; this is why sites are imported first.
                            SI.Data.Network newNetwork = network.CloneWithSites(clonedSites, false, false, false, null);
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                            {
                                newNetwork.UpdateModifiedInfo();
                                newNetwork.IsNewCreated = true;
                                project.AddExternalNetwork(newNetwork, network.Model, namingSuffixOption, targetNetworkFolder, idSuffixOption);
                                win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            }));
                            worker.ReportProgress(newNetworkProgressCount + (int)(importedSites * progressPerSite),
                                string.Format(stringFormatImportNetworkTemplateProgress, network.Name, newNetworkGlobalCount, newNetworkTotal));
                            newNetworkGlobalCount++;
                        }
                    }

                    sites.Clear();
                    clonedSites.Clear();
                    siteFolders.Clear();
                    networkFolders.Clear();
                    // Moves the base past this file's full share, including the extra sites + 1
                    // step.
                    newNetworkProgressCount += templatesToImport;
                }
                // Runs after the using block has disposed the database, so the temporary copy is
                // deleted once it is closed.
                TempFilesManager.DeleteTransitoryTempFile(transitoryDbName);
            }
        }

        private void commandOk_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is enabled only while at least one template is selected in the list.
            e.CanExecute = templateList.SelectedItems.Count > 0;
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog closes before the import starts. The worker keeps running afterwards and
            // still reads the folder combo boxes of this closed window through the dispatcher.
            DialogResult = true;
            Close();
            ((MainWindow)Application.Current.MainWindow).ApplicationStatus = (int)enumApplicationStatus.Importing;
            // Start background operation to import the selected templates
            _backgroundWorker.RunWorkerAsync(templateList.SelectedItems.OfType<Repository_network>());
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Changing the radio button choice refilters the templates for the current group.
        /// </summary>
        private void radioBtnSignControl_Checked(object sender, RoutedEventArgs e)
        {
            RefreshTemplates();
        }

        /// <summary>
        /// Chooses the templates to show for the selected group. A value outside the enum's named
        /// members lists every repository network. Otherwise it keeps repository networks tagged
        /// with the group's id whose signature matches the user's model. For a user model, the base
        /// model's signature is used instead. Then the previews are rebuilt and the selection is
        /// cleared.
        /// </summary>
        private void RefreshTemplates()
        {
            enumSINetworkTemplateGroups templateGroup = SelectedTemplateGroup.TemplateType;
            // A negative group value leaves the current list and previews untouched.
            if (templateGroup < 0)
            {
                return;
            }

            if (!Enum.IsDefined(typeof(enumSINetworkTemplateGroups), templateGroup))
            {
                Templates = SIResourceManager.RepositoryNetworks.ToArray();
            }
            else
            {
                // If the user's model signature resolves to no model, the method returns before
                // rebuilding layouts or clearing the selection.
                SoftwareSetup = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
                if (SoftwareSetup == null)
                {
                    return;
                }
                // The group filter compares the enum's integer value with each network group id.
                if (SoftwareSetup.Usermodel == false)
                    Templates = SIResourceManager.RepositoryNetworks
                    .Where(rn =>
                        rn.Repository_network_networkgroups.Any(g => g.Networkgroup_id == (int)templateGroup) &&
                        rn.ModelSignature == SoftwareSetup.Signature)
                    .OrderBy(rn => rn.Name);
                else
                {
                    Model baseModel = SIResourceManager.GetBaseModel(SoftwareSetup.Base_model_id);
                    // If no base model is found, Templates keeps its previous value, but layouts
                    // are still regenerated and the selection cleared below.
                    if (baseModel != null)
                    {
                        Templates = SIResourceManager.RepositoryNetworks
                        .Where(rn =>
                            rn.Repository_network_networkgroups.Any(g => g.Networkgroup_id == (int)templateGroup) &&
                            rn.ModelSignature == baseModel.Signature)
                        .OrderBy(rn => rn.Name);
                    }
                }
            }
            GenerateTemplateLayouts();
            // Clearing the selection, when one exists, empties the preview panel through
            // templateList_SelectionChanged.
            templateList.SelectedIndex = -1;
            templateList.Focus();
        }

        /// <summary>
        /// Generates the layout for the diferents template networks
        /// </summary>
        private void GenerateTemplateLayouts()
        {
            // Finds each template's database the same way as the import: resource folder first,
            // then the assembly folder, with an error box and a skipped group if neither exists.
            // It builds the layout on a temporary copy, which is deleted afterwards.
            if (Templates == null) return;
            // Grouping results by path of each template, so we don't open same database more than once
            foreach (var group in Templates.GroupBy(o => o.File_path))
            {
                string oriDbAbsolutePath = Path.Combine(SIResourceManager.ResourceDatabaseFolder, group.Key);
                if (!File.Exists(oriDbAbsolutePath))
                {
                    string originalDBAbsolutePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), group.Key);
                    if (!File.Exists(originalDBAbsolutePath))
                    {
                        MessageBox.Show(string.Format(TryFindResource("stringFormatFileNotExist") as string, oriDbAbsolutePath), TryFindResource("msgboxtextErrorCaption") as string);
                        continue;
                    }
                    oriDbAbsolutePath = originalDBAbsolutePath;
                }
                string transitoryDbName = TempFilesManager.AllocateTransitoryTempFile();
                File.Copy(oriDbAbsolutePath, transitoryDbName, true);

                FileInfo originalDBFileInfo = new FileInfo(transitoryDbName);

                if (originalDBFileInfo.IsReadOnly)
                    originalDBFileInfo.IsReadOnly = false;
                using (SIProjectDB templateDb = SIProjectDB.OpenSIProjectDB(transitoryDbName, false))
                {
                    // First throws InvalidOperationException when the database has no network with
                    // the template's name.
                    foreach (var template in group)
                    {
                        // Find the network with the given name
                        var networkToTemplate = templateDb.CurrentProject.AllNetworks.First(s => s.Name == template.Name);
                        // Stores both the layout visual and a uniform-stretch brush of it on the
                        // template object. The brush fills list thumbnails and the preview
                        // rectangle, and the visual's DesiredSize gives the preview size.
                        template.Layout = NetworkLayout.Create(networkToTemplate, null, false, false, true);
                        // Convert the layout into a brush
                        template.LayoutBrush = new VisualBrush() { Visual = template.Layout, Stretch = Stretch.Uniform };
                    }
                }
                TempFilesManager.DeleteTransitoryTempFile(transitoryDbName);
            }
        }

        /// <summary>
        /// With no selection it clears the name, title and preview and shows the no-selection text.
        /// Otherwise it previews the last entry in SelectedItems. The preview is a rectangle sized
        /// to the layout's DesiredSize and filled with its brush, or no child when the layout was
        /// never built.
        /// </summary>
        private void templateList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (templateList.SelectedItems.Count <= 0)
            {
                textBoxName.Text = "";
                textBoxTitle.Text = "";
                layoutContainer.Child = null;
                txtNoSelection.Visibility = Visibility.Visible;
                return;
            }
            Repository_network r = templateList.SelectedItems[templateList.SelectedItems.Count-1] as Repository_network;
            // A selected item that is not a Repository_network leaves the panel as it was.
            if (r == null) return;
            textBoxName.Text = r.Name;
            textBoxTitle.Text = r.Title;
            layoutContainer.Child = r.Layout == null ? null : new System.Windows.Shapes.Rectangle { Width = r.Layout.DesiredSize.Width, Height = r.Layout.DesiredSize.Height, Fill = r.LayoutBrush };
            txtNoSelection.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Reads the display mode from the user options rather than from the event arguments. List
        /// and compact list restore the 1.5-star preview column and keep the current thumbnail
        /// size. The three tile modes set a thumbnail size and an auto-width column.
        /// </summary>
        private void DisplayMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (UserSettingsManager.UserOptions.Network_Template_Display_Mode)
            {
                case enumSITemplateDisplayMode.List:
                case enumSITemplateDisplayMode.ListCompact:
                    PreviewColumnWidth = new GridLength(1.5, GridUnitType.Star);
                    break;
                case enumSITemplateDisplayMode.SmallTiles:
                    ThumbnailSize = 200;
                    PreviewColumnWidth = new GridLength(1, GridUnitType.Auto);
                    break;
                case enumSITemplateDisplayMode.MediumTiles:
                    ThumbnailSize = 300;
                    PreviewColumnWidth = new GridLength(1, GridUnitType.Auto);
                    break;
                case enumSITemplateDisplayMode.LargeTiles:
                    ThumbnailSize = 400;
                    PreviewColumnWidth = new GridLength(1, GridUnitType.Auto);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Double-clicking a list item runs the dialog's OK command with this window as the target,
        /// the same path as the OK button.
        /// </summary>
        private void templateListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OkDialogCommand.Execute(null, this);
        }
    }
}
