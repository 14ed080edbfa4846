/*
 * The pane shows a project's sites and site folders in a multi-selection tree and turns that
 * selection into values the rest of the window binds to. Each time the tree reports a change of
 * SelectedItems, the pane raises change notifications for its selection properties, recomputes the
 * input and output data compatibility flags and messages, and points the input tree at the site
 * picked last. Routed commands for collapsing and expanding folders and for opening the volume bin
 * dialogs are bound on the MainWindow class, and their handlers read the same selection. Setting a
 * new Project clears the selection, and when the tree's items source changes while nothing is
 * selected, the first sorted site is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TreeItems.SiteItems;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;

namespace AlroVex.SI.UI.ProjectPanes
{
    /// <summary> 
    ///   Interaction logic for SiteProjectPane.xaml 
    /// </summary>
    public partial class SiteProjectPane : BaseSIProjectPane
    {
        private Point startMousePosition;

        private List<object> NewSelectedItems;

        /// <summary>
        /// Replaces the Project metadata for this type so that every change of Project runs
        /// ProjectPropertyChanged; the default value stays null.
        /// </summary>
        static SiteProjectPane()
        {
            // Override for control's "Project"
            ProjectProperty.OverrideMetadata(
                typeof(SiteProjectPane),
                new UIPropertyMetadata(null, ProjectPropertyChanged)
            );
        }

        public SiteProjectPane()
        {
            // InitializeComponent has to run first, because the drag and drop setup below uses
            // treeviewSiteList, which the XAML creates.
            InitializeComponent();

            CreateCommandBindings();

            // Enable drag and drop
            DragDropHelper.SetIsDragSource(treeviewSiteList, true);
            DragDropHelper.SetIsDropTarget(treeviewSiteList, true);
            // The same tree is marked as both drag source and drop target, and the drag visual
            // uses the template found under the key datatemplateTreeItemSite.
            DragDropHelper.SetDragDropTemplate(
                treeviewSiteList,
                (DataTemplate) FindResource("datatemplateTreeItemSite")
            );
        }

        /// <summary>
        ///   Register commands so that they are recognised and easy to use throughout the application.
        /// </summary>
        private void CreateCommandBindings()
        {
            // The bindings are registered on the MainWindow class rather than on this pane, so the
            // commands resolve wherever they are routed inside a main window; the handlers are
            // this instance's methods, so they act on this pane's tree and Project.
            CommandManager.RegisterClassCommandBinding(
                typeof(MainWindow),
                new CommandBinding(
                    CollapseAllCommand,
                    commandCollapseAll_Executed,
                    commandCollapseAll_CanExecute
                )
            );
            CommandManager.RegisterClassCommandBinding(
                typeof(MainWindow),
                new CommandBinding(
                    ExpandAllCommand,
                    commandExpandAll_Executed,
                    commandExpandAll_CanExecute
                )
            );
            CommandManager.RegisterClassCommandBinding(
                typeof(MainWindow),
                new CommandBinding(
                    SiteBinSetupCommand,
                    commandSiteBinSetup_Executed,
                    commandSiteBinSetup_CanExecute
                )
            );
            CommandManager.RegisterClassCommandBinding(
                typeof(MainWindow),
                new CommandBinding(
                    SiteBinVolumesCommand,
                    commandSiteBinVolumes_Executed,
                    commandSiteBinVolumes_CanExecute
                )
            );
        }

        /// <summary>
        /// Static command identifiers shared by every pane; their handlers are attached in
        /// CreateCommandBindings.
        /// </summary>
        public static RoutedCommand CollapseAllCommand = new RoutedCommand("CollapseAll", typeof(SiteProjectPane));
        public static RoutedCommand ExpandAllCommand   = new RoutedCommand("ExpandAll", typeof(SiteProjectPane));

        // The site tree, for bindings that reach it through MainWindow.SiteProjectPane.
        public TreeViewMultiSelection TreeviewSiteList => treeviewSiteList;

        #region SelectedSites

        //SelectedSite is the list of all sites selected in the TreeView
        //either Sites and those contained in SiteFolders
        public IEnumerable<Site> SelectedSites {
            // Each read builds a new list: first the directly selected Site items in selection
            // order, then the SortedSites of each selected SiteFolder. Example: selecting site A
            // and a folder holding A and B yields [A, B], with A listed once.
            get {
                var sites = new List<Site>();
                foreach (var item in treeviewSiteList.SelectedItems.OfType<Site>()) {
                    sites.Add(item);
                }
                foreach (var folder in treeviewSiteList.SelectedItems.OfType<SiteFolder>().ToList()) {
                    foreach (var site in folder.SortedSites) {
                        // This check keeps a site that is selected directly and also lies in a
                        // selected folder from being added twice.
                        if (!sites.Contains(site)) {
                            sites.Add(site);
                        }
                    }
                }
                return sites;
            }
        }

        public IEnumerable<Site> FirstSiteInSelectedSiteFolders {
            // Builds the same sequence as SelectedSites, in the same way: directly selected sites,
            // then the sites of the selected folders, each site once.
            get {
                var sites = new List<Site>();
                foreach (var item in treeviewSiteList.SelectedItems.OfType<Site>()) {
                    sites.Add(item);
                }
                foreach (var folder in treeviewSiteList.SelectedItems.OfType<SiteFolder>()) {
                    foreach (var site in folder.SortedSites) {
                        if (!sites.Contains(site)) {
                            sites.Add(site);
                        }
                    }
                }
                return sites;
            }
        }

        public IEnumerable<SiteFolder> SelectedSiteFolders {
            // ToList takes a snapshot, so the returned folders do not change if the tree's
            // selection changes later.
            get { return treeviewSiteList.SelectedItems.OfType<SiteFolder>().ToList(); }
        }

        /// <summary>
        /// Gets the selected pane's CurrentFolder, i.e. If a Site or SiteFolder is selected:
        /// the selected item if it is a SiteFolder, or the SiteFolder the Site belongs in.
        /// </summary>
        public SiteFolder CurrentFolder {
            get {
                // The loop starts at the last selected item, and every case of the switch returns,
                // so only that last item decides the result: a folder returns itself, a site
                // returns its SiteFolder, and anything else returns null. An empty selection skips
                // the loop and returns null.
                for (var i = treeviewSiteList.SelectedItems.Count; i > 0; --i) {
                    var item = treeviewSiteList.SelectedItems[i - 1];
                    switch (item) {
                        case SiteFolder folder:
                            return folder;
                        case Site site:
                            return site.SiteFolder;
                        default:
                            return null;
                    }
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// The defaults of true and an empty message match what UpdateSelectedSitesDataCompatible
        /// sets when no sites are selected.
        /// </summary>
        public static DependencyProperty IsSelectedSitesInputDataCompatibleProperty =
            DependencyProperty.Register("IsSelectedSitesInputDataCompatible", typeof(bool),
                typeof(SiteProjectPane), new PropertyMetadata(true));

        public bool IsSelectedSitesInputDataCompatible {
            get { return (bool) GetValue(IsSelectedSitesInputDataCompatibleProperty); }
            set { SetValue(IsSelectedSitesInputDataCompatibleProperty, value); }
        }

        public static DependencyProperty
            SelectedSitesInputDataIncompatibleMessageProperty =
                DependencyProperty.Register("SelectedSitesInputDataIncompatibleMessage", typeof(string),
                    typeof(SiteProjectPane), new PropertyMetadata(string.Empty));

        public string SelectedSitesInputDataIncompatibleMessage {
            get { return (string) GetValue(SelectedSitesInputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedSitesInputDataIncompatibleMessageProperty, value); }
        }

        public static DependencyProperty IsSelectedSitesOutputDataCompatibleProperty =
            DependencyProperty.Register("IsSelectedSitesOutputDataCompatible", typeof(bool),
                typeof(SiteProjectPane), new PropertyMetadata(true));

        public bool IsSelectedSitesOutputDataCompatible {
            get { return (bool) GetValue(IsSelectedSitesOutputDataCompatibleProperty); }
            set { SetValue(IsSelectedSitesOutputDataCompatibleProperty, value); }
        }

        public static DependencyProperty
            SelectedSitesOutputDataIncompatibleMessageProperty =
                DependencyProperty.Register("SelectedSitesOutputDataIncompatibleMessage", typeof(string),
                    typeof(SiteProjectPane), new PropertyMetadata(string.Empty));

        public string SelectedSitesOutputDataIncompatibleMessage {
            get { return (string) GetValue(SelectedSitesOutputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedSitesOutputDataIncompatibleMessageProperty, value); }
        }

        /// <summary>
        /// Recomputes both compatibility flags and their messages from SelectedSites; it runs on
        /// each change of the tree's SelectedItems.
        /// </summary>
        private void UpdateSelectedSitesDataCompatible()
        {
            //Update the Input Data compatibility of Selected Sites:        
            IEnumerable<Site> sites = SelectedSites;
            // An empty selection counts as compatible, and so does a selection with at least one
            // input data compatible site; the flag is false only when every selected site is
            // incompatible.
            IsSelectedSitesInputDataCompatible = !sites.Any()
                                                   ? true
                                                   : sites.Any(s => s.IsInputDataCompatible);
            if (IsSelectedSitesInputDataCompatible) {
                SelectedSitesInputDataIncompatibleMessage = string.Empty;
            } else {
                var inputDataViablesites = sites.Where(s => !s.IsInputDataCompatible);
                if (inputDataViablesites.Any()) {
                    // MaxBy picks the incompatible site with the highest
                    // MinViableVersionL2_Version, so the message quotes the highest minimum
                    // version that is needed. Example: incompatible sites with versions 3 and 5
                    // give a message formatted with the MinViableVersionL2 of the site with 5.
                    Site maxViable = inputDataViablesites.MaxBy(s => s.MinViableVersionL2_Version);
                    SelectedSitesInputDataIncompatibleMessage = string.Format(
                        SIResourceManager.GetStringResource("stringSiteCompatibleLevel3Error"),
                        maxViable.MinViableVersionL2);
                } else {
                    SelectedSitesInputDataIncompatibleMessage = string.Empty;
                }
            }

            // Follows the same rule for output data, using IsOutputDataCompatible and the L3
            // minimum version, with its own resource string.
            IsSelectedSitesOutputDataCompatible = !sites.Any()
                                                   ? true
                                                   : sites.Any(s => s.IsOutputDataCompatible);
            if (IsSelectedSitesOutputDataCompatible) {
                SelectedSitesOutputDataIncompatibleMessage = string.Empty;
            } else {
                var outputDataViablesites = sites.Where(s => !s.IsOutputDataCompatible);
                if (outputDataViablesites.Any()) {
                    Site maxViable = outputDataViablesites.MaxBy(s => s.MinViableVersionL3_Version);
                    SelectedSitesOutputDataIncompatibleMessage = string.Format(
                        SIResourceManager.GetStringResource("stringSiteCompatibleLevel4Error"),
                        maxViable.MinViableVersionL3);
                } else {
                    SelectedSitesOutputDataIncompatibleMessage = string.Empty;
                }
            }
        }

        public void ChangeSelectedSiteInList(bool toNext)
        {
        }

        #region Command CanExecute/Executed

        private void commandCollapseAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled only when a project is loaded and at least one folder is expanded, so the
            // command is greyed out when there is nothing to collapse.
            e.CanExecute = Project != null && Project.SortedSiteFolders.Any(f => f.IsExpanded);
        }

        private void commandCollapseAll_Executed(object sender, ExecutedRoutedEventArgs e) {
            foreach (var folder in Project.SortedSiteFolders) {
                folder.IsExpanded = false;
            }
            // Focus goes back to the tree so that keyboard navigation continues there after the
            // command runs.
            Keyboard.Focus(treeviewSiteList);
        }

        private void commandExpandAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled only when a project is loaded and at least one folder is still collapsed.
            e.CanExecute = Project != null && Project.SortedSiteFolders.Any(f => !f.IsExpanded);
        }

        private void commandExpandAll_Executed(object sender, ExecutedRoutedEventArgs e) {
            foreach (SiteFolder folder in Project.SortedSiteFolders) {
                folder.IsExpanded =  true;
            }
            Keyboard.Focus(treeviewSiteList);
        }

        public static RoutedCommand SiteBinSetupCommand   = new RoutedCommand("SiteBinSetup",   typeof(SiteProjectPane));
        public static RoutedCommand SiteBinVolumesCommand = new RoutedCommand("SiteBinVolumes", typeof(SiteProjectPane));

        private void commandSiteBinSetup_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Both volume bin commands share one enablement rule, VolumeBinCommandsCanExecute.
            e.CanExecute = VolumeBinCommandsCanExecute();
        }
        private void commandSiteBinSetup_Executed(object sender, ExecutedRoutedEventArgs e) {
            CreateVolumeBinDialog<SiteVolumeBinDataDialog>();
        }

        private void commandSiteBinVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = VolumeBinCommandsCanExecute();
        }

        private void commandSiteBinVolumes_Executed(object sender, ExecutedRoutedEventArgs e) {
            CreateVolumeBinDialog<SiteVolumeBinVolumesDialog>();
        }

        /// <summary>
        /// Creates the corresponding volume bin dialog for the selected site.
        /// </summary>
        /// <typeparam name="T">The type of dialog to be created.</typeparam>
        private void CreateVolumeBinDialog<T>() where T : MasterVolumeStoreBasedDialog, new() {
            // Depends on VolumeBinCommandsCanExecute having allowed the command, so that exactly
            // one site is selected; with no selected site First() would throw. The dialog works on
            // the selected volume bin of that site's selected scenario.
            SiteVolumeBin siteVolumeBin = SelectedSites.First().SelectedSiteScenario.SelectedVolumeBin;
            // The process button is hidden, and the main window owns the dialog; ShowDialog blocks
            // until the dialog closes.
            var dialog = new T {
                ShowProcessButton = false,
                SiteVolumeBin = siteVolumeBin,
                Owner = Application.Current.MainWindow
            };
            dialog.ShowDialog();
        }

        private bool VolumeBinCommandsCanExecute() {
            // Sites are counted through SelectedSites, so a selected folder holding exactly one
            // site also counts as a single site. The result is true only for one site whose
            // AreLocalVolumesSelected is false; with zero or several sites the second check is
            // skipped and the result is false.
            bool singleSiteSelectedAndLocalVolumesIsNotSelected = SelectedSites.Count() == 1;
            bool localVolumesIsNotSelected = false;
            if (singleSiteSelectedAndLocalVolumesIsNotSelected) {
                localVolumesIsNotSelected = !SelectedSites.First().AreLocalVolumesSelected;
            }
            return singleSiteSelectedAndLocalVolumesIsNotSelected && localVolumesIsNotSelected;
        }

        #endregion

        /// <summary>
        /// ItemsControl raises no public event when ItemsSource changes, so a
        /// DependencyPropertyDescriptor is used to watch it; the tree's own PropertyChanged event
        /// supplies selection changes.
        /// </summary>
        private void thisProjectPane_Loaded(object sender, RoutedEventArgs e)
        {
            //Subscribe to the event OnItemsSourceChanged for treeviewSiteList control.
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(
                ItemsControl.ItemsSourceProperty,
                typeof(TreeView)
            );
            descriptor?.AddValueChanged(treeviewSiteList, ItemsSourceChanged);

            treeviewSiteList.PropertyChanged += TreeviewSiteList_PropertyChanged;
        }

        private void TreeviewSiteList_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the SelectedItems change is handled; every other property name is ignored.
            switch (e.PropertyName) {
                case "SelectedItems":
                    // SelectedSites and SelectedSiteFolders are computed on each read and store
                    // nothing, so bindings re-read them only after these notifications.
                    SendPropertyChanged(nameof(SelectedSites));
                    SendPropertyChanged(nameof(SelectedSiteFolders));
                    UpdateSelectedSitesDataCompatible();
                    // The input tree below the list opens the input dialogs of the site picked last.
                    treeitemSiteInput.Site = treeviewSiteList.SelectedItems.LastOrDefault() as Site;
                    break;
                default:
                    break;
            }
        }

        private void ItemsSourceChanged(object sender, EventArgs e)
        {
            if (Project != null) {
                // A default is chosen only when the project has sites and nothing is selected yet,
                // so an existing selection is kept; the first site in SortedSites becomes
                // selected.
                if (Project.HasSites && treeviewSiteList.SelectedItems.Count == 0) {
                    //set initial selection.
                    treeviewSiteList.SetSelectedItem(Project.SortedSites.FirstOrDefault());
                }
            }
        }
        
        /// <summary>
        /// Runs on each change of Project for any SiteProjectPane. It clears the selection left
        /// over from the previous project, then raises the tree's two selection notifications so
        /// that listeners see the empty selection.
        /// </summary>
        private static void ProjectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is SiteProjectPane pane) {
                pane.treeviewSiteList.SelectedItems.Clear();
                pane.treeviewSiteList.NotifySelectedItemsChanged();
                pane.treeviewSiteList.NotifySelectedItemEnhancedChanged();
            }
        }
    }
}
