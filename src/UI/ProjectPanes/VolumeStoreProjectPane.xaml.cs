/*
 * Hosts two multi-selection tree views, one of site volume bins and one of assignment volume bins,
 * and shows only one of them according to the assign volume mode user setting. Four static routed
 * commands are bound at class level on MainWindow and collapse or expand every folder of the
 * matching project list. Once the pane has loaded, a "SelectedItems" change on either tree
 * re-raises the pane's selection properties and recomputes that tree's compatibility flag and
 * message. A change of either tree's ItemsSource selects the first bin of the first folder if
 * nothing is selected. A change of Project clears both selections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AlroVex.SI.UI.ProjectPanes
{
    public partial class VolumeStoreProjectPane : BaseSIProjectPane
    {

        #region Commands

        /* ........................................................................

           Commands are a mechanism to link User Interface (UI) controls (e.g.
           menu items, tool bar buttons) to code ("behind" the UI elements). When a
           command is executed by a UI control, a normal event is raised so this can
           be handled as required. Our first step involves defining commands:
           
           ........................................................................ */

        // Add commands to collapse/expand all results in a SiteVolumeBinList view:

        public static RoutedCommand CollapseAllSiteVolumesCommand = new RoutedCommand("CollapseAll", typeof(VolumeStoreProjectPane));
        /// <summary>
        /// Each site command shares its name ("CollapseAll" or "ExpandAll") with the matching
        /// assign command, but every RoutedCommand is its own instance and CommandBinding matches
        /// by instance, so the site and assign handlers never answer each other's commands.
        /// </summary>
        public static RoutedCommand ExpandAllSiteVolumesCommand = new RoutedCommand("ExpandAll", typeof(VolumeStoreProjectPane));

        // Add commands to collapse/expand all results in an AssignVolumeBinList view:

        public static RoutedCommand CollapseAllAssignVolumesCommand = new RoutedCommand("CollapseAll", typeof(VolumeStoreProjectPane));
        public static RoutedCommand ExpandAllAssignVolumesCommand = new RoutedCommand("ExpandAll", typeof(VolumeStoreProjectPane));

        // Add dependency properties to show input data compatibility for site volume bins:

        public static DependencyProperty IsSelectedSiteVolumeBinsInputDataCompatibleProperty = DependencyProperty.Register("IsSelectedSiteVolumeBinsInputDataCompatible", typeof(bool), typeof(VolumeStoreProjectPane), new PropertyMetadata(true));
        /// <summary>
        /// The defaults (true and an empty string) mean the pane reports compatible with no message
        /// until a selection change first runs an update method.
        /// </summary>
        public static DependencyProperty SelectedSiteVolumeBinsInputDataIncompatibleMessageProperty = DependencyProperty.Register("SelectedSiteVolumeBinsInputDataIncompatibleMessage", typeof(string), typeof(VolumeStoreProjectPane), new PropertyMetadata(string.Empty));

        // Add dependency properties to show input data compatibility for assignment volume bins:

        public static DependencyProperty IsSelectedAssignVolumeBinsInputDataCompatibleProperty = DependencyProperty.Register("IsSelectedAssignVolumeBinsInputDataCompatible", typeof(bool), typeof(VolumeStoreProjectPane), new PropertyMetadata(true));
        public static DependencyProperty SelectedAssignVolumeBinsInputDataIncompatibleMessageProperty = DependencyProperty.Register("SelectedAssignVolumeBinsInputDataIncompatibleMessage", typeof(string), typeof(VolumeStoreProjectPane), new PropertyMetadata(string.Empty));

        /* ........................................................................

           Next, in the constructor for our custom project pane below, we call the
           method CreateCommandBindings(). This adds Command Bindings which link
           the Windows Commands we just defined here to the code to be executed
           when the command is issued by the UI. 
           
           ........................................................................ */

        public VolumeStoreProjectPane()
		{
			// Required to initialize variables
			InitializeComponent();

            CreateCommandBindings();

            // Both trees act as drag source and drop target, each with its own drag template, so
            // bins can be dragged within or between the lists; FindResource throws if a template
            // key is not found in the resources.
            DragDropHelper.SetIsDragSource(TreeViewSiteVolumeBinList, true);
            DragDropHelper.SetIsDropTarget(TreeViewSiteVolumeBinList, true);
            DragDropHelper.SetDragDropTemplate(TreeViewSiteVolumeBinList, (DataTemplate)this.FindResource("datatemplateSiteVolumeBin"));

            DragDropHelper.SetIsDragSource(TreeViewAssignVolumeBinList, true);
            DragDropHelper.SetIsDropTarget(TreeViewAssignVolumeBinList, true);
            DragDropHelper.SetDragDropTemplate(TreeViewAssignVolumeBinList, (DataTemplate)this.FindResource("datatemplateAssignVolumeBin"));

            // Re-runs the visibility switch whenever the mode setting changes; the lambda holds
            // this pane, so the static event keeps the pane reachable while subscribed.
            Classes.UserSettingsManager.IsAssignVolumeModeChanged += (sender, e) => ShowVolumeBinsOfMode();
        }

        /// <summary>
        /// Shows the site or the assignment bins and their input items, as the assign volume mode
        /// (the volume store tab chosen) says, the bins whose dialogs the input items open.
        /// </summary>
        private void ShowVolumeBinsOfMode()
        {
            // A true mode collapses the site list and its input tree and shows the assign pair,
            // and false does the reverse, so exactly one list and input pair is visible after each
            // call.
            bool assignMode = Classes.UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode;
            treeviewSiteVolumeBinList.Visibility = treeviewSiteVolumeBinInput.Visibility = assignMode ? Visibility.Collapsed : Visibility.Visible;
            treeviewAssignVolumeBinList.Visibility = treeviewAssignVolumeBinInput.Visibility = assignMode ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// RegisterClassCommandBinding attaches the bindings to the MainWindow type, not to this
        /// pane, so the commands work from any element routed through the main window; the handlers
        /// are this instance's methods, so they act on this pane's trees and Project.
        /// </summary>
        private void CreateCommandBindings()
        {
            // Note that command bindings are created for main window but will also
            // get called from keyboard or mouse commands from other UI elements.

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(CollapseAllSiteVolumesCommand, commandCollapseAllSiteVolumes_Executed, commandCollapseAllSiteVolumes_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ExpandAllSiteVolumesCommand, commandExpandAllSiteVolumes_Executed, commandExpandAllSiteVolumes_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(CollapseAllAssignVolumesCommand, commandCollapseAllAssignVolumes_Executed, commandCollapseAllAssignVolumes_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ExpandAllAssignVolumesCommand, commandExpandAllAssignVolumes_Executed, commandExpandAllAssignVolumes_CanExecute));
        }
        #endregion


        #region Public Properties

        /// <summary>
        /// Within this pane it is written only by UpdateSelectedSiteVolumeBinsInputDataCompatible,
        /// on each selection change of the site tree.
        /// </summary>
        public bool IsSelectedSiteVolumeBinsInputDataCompatible
        {
            get { return (bool)GetValue(IsSelectedSiteVolumeBinsInputDataCompatibleProperty); }
            set { SetValue(IsSelectedSiteVolumeBinsInputDataCompatibleProperty, value); }
        }
        
        public string SelectedSiteVolumeBinsInputDataIncompatibleMessage
        {
            get { return (string)GetValue(SelectedSiteVolumeBinsInputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedSiteVolumeBinsInputDataIncompatibleMessageProperty, value); }
        }

        public bool IsSelectedAssignVolumeBinsInputDataCompatible
        {
            get { return (bool)GetValue(IsSelectedAssignVolumeBinsInputDataCompatibleProperty); }
            set { SetValue(IsSelectedAssignVolumeBinsInputDataCompatibleProperty, value); }
        }

        public string SelectedAssignVolumeBinsInputDataIncompatibleMessage
        {
            get { return (string)GetValue(SelectedAssignVolumeBinsInputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedAssignVolumeBinsInputDataIncompatibleMessageProperty, value); }
        }

        /// <summary>
        /// Gives outside code the XAML-generated tree fields under capitalised names; the pane's
        /// own code uses both forms for the same objects.
        /// </summary>
        public TreeViewMultiSelection TreeViewSiteVolumeBinList => treeviewSiteVolumeBinList;

        public TreeViewMultiSelection TreeViewAssignVolumeBinList => treeviewAssignVolumeBinList;
        #endregion


        /// <summary>
        /// Builds a fresh list on each read: directly selected bins first, in selection order, then
        /// the bins of each selected folder in SortedVolumeBins order, skipping any already added.
        /// For example, selecting bin X and folder F that holds X and Y gives [X, Y].
        /// </summary>
        public IEnumerable<SiteVolumeBin> SelectedSiteVolumeBins
        {
            get
            {
                // The result is a List, so callers can enumerate it several times without
                // re-reading the selection.
                var @return = new List<SiteVolumeBin>();

                // Add binded bins
                foreach (var @object in TreeViewSiteVolumeBinList.SelectedItems.OfType<SiteVolumeBin>().ToList())
                {
                    @return.Add(@object);
                }

                // Add bins of selected folders
                foreach (var folder in TreeViewSiteVolumeBinList.SelectedItems.OfType<SiteVolumeBinFolder>().ToList())
                {
                    foreach (var @object in folder.SortedVolumeBins)
                    {
                        // Only folder bins are checked for duplicates; the directly selected bins
                        // are added without a check, in the order SelectedItems gives them.
                        if (!@return.Contains(@object))
                        {
                            @return.Add(@object);
                        }
                    }
                }

                return @return;
            }
        }

        /// <summary>
        /// The selection counts as compatible when it is empty or when at least one bin is
        /// compatible, so the flag is false only when every selected bin is incompatible. For
        /// example, bins A (compatible) and B (incompatible) give true and an empty message; B and
        /// C both incompatible give false.
        /// </summary>
        private void UpdateSelectedSiteVolumeBinsInputDataCompatible()
        {
            var bins = SelectedSiteVolumeBins;

            // The bins list is read once here and reused by the query below, so the flag and the
            // message describe the same selection.
            IsSelectedSiteVolumeBinsInputDataCompatible = bins.Any() == false || bins.Any(b => b.IsInputDataCompatible) == true;

            if (IsSelectedSiteVolumeBinsInputDataCompatible == false)
            {
                var incompatible = from b in bins where !b.IsInputDataCompatible select b;

                if (incompatible.Any() == true)
                {
                    // Among the incompatible bins, the one with the greatest
                    // MinViableVersionL2_Version is chosen, and its MinViableVersionL2 fills the
                    // resource format string; if B and C are incompatible and C's version key is
                    // higher, the message names C's value.
                    var max = incompatible.MaxBy(b => b.MinViableVersionL2_Version);
                    SelectedSiteVolumeBinsInputDataIncompatibleMessage = string.Format(SIResourceManager.GetStringResource("stringSiteVolumeBinCompatibleLevel3Error"), max.MinViableVersionL2);
                }
                else
                {
                    SelectedSiteVolumeBinsInputDataIncompatibleMessage = string.Empty;
                }
            }
            else
            {
                SelectedSiteVolumeBinsInputDataIncompatibleMessage = string.Empty;
            }
        }

        /// <summary>
        /// Same construction as SelectedSiteVolumeBins for the assignment tree: directly selected
        /// assignment bins first, then unseen bins of each selected assignment folder.
        /// </summary>
        public IEnumerable<AssignVolumeBin> SelectedAssignVolumeBins
        {
            get
            {
                var @return = new List<AssignVolumeBin>();

                // Add binded bins
                foreach (var @object in TreeViewAssignVolumeBinList.SelectedItems.OfType<AssignVolumeBin>().ToList())
                {
                    @return.Add(@object);
                }

                // Add bins of selected folders
                foreach (var folder in TreeViewAssignVolumeBinList.SelectedItems.OfType<AssignVolumeBinFolder>().ToList())
                {
                    foreach (var @object in folder.SortedVolumeBins)
                    {
                        if (!@return.Contains(@object))
                        {
                            @return.Add(@object);
                        }
                    }
                }

                return @return;
            }
        }

        /// <summary>
        /// Same rule as the site update: false only when at least one bin is selected and none is
        /// compatible, with the message taken from the incompatible bin whose
        /// MinViableVersionL2_Version is highest.
        /// </summary>
        private void UpdateSelectedAssignVolumeBinsInputDataCompatible()
        {
            var bins = SelectedAssignVolumeBins;

            IsSelectedAssignVolumeBinsInputDataCompatible = bins.Any() == false || bins.Any(b => b.IsInputDataCompatible) == true;

            if (IsSelectedAssignVolumeBinsInputDataCompatible == false)
            {
                var incompatible = from b in bins where !b.IsInputDataCompatible select b;

                if (incompatible.Any() == true)
                {
                    var max = incompatible.MaxBy(b => b.MinViableVersionL2_Version);
                    SelectedAssignVolumeBinsInputDataIncompatibleMessage = string.Format(SIResourceManager.GetStringResource("stringAssignVolumeBinCompatibleLevel3Error"), max.MinViableVersionL2);
                }
                else
                {
                    SelectedAssignVolumeBinsInputDataIncompatibleMessage = string.Empty;
                }
            }
            else
            {
                SelectedAssignVolumeBinsInputDataIncompatibleMessage = string.Empty;
            }
        }

        /// <summary>
        /// These four properties return snapshot lists of only the directly selected bins or
        /// folders of one type, with folders not expanded into bins; a later selection change does
        /// not alter a list already returned.
        /// </summary>
        public IEnumerable<SiteVolumeBin> SelectedSiteVolumeBinsExcludeFolders => TreeViewSiteVolumeBinList.SelectedItems.OfType<SiteVolumeBin>().ToList();

        public IEnumerable<SiteVolumeBinFolder> SelectedSiteVolumeBinsFolders => TreeViewSiteVolumeBinList.SelectedItems.OfType<SiteVolumeBinFolder>().ToList();

        public IEnumerable<AssignVolumeBinFolder> SelectedAssignVolumeBinsFolders => TreeViewAssignVolumeBinList.SelectedItems.OfType<AssignVolumeBinFolder>().ToList();

        public IEnumerable<AssignVolumeBin> SelectedVolumeBinsExcludeFolders => TreeViewAssignVolumeBinList.SelectedItems.OfType<AssignVolumeBin>().ToList();

        /// <summary>
        /// Picks the folder for the most recently added selected item: a selected bin yields its
        /// VolumeBinFolder, a selected folder yields itself, and any other item type yields null.
        /// With nothing selected, it falls back to the first folder among the tree's items, or null
        /// if there is none.
        /// </summary>
        public SiteVolumeBinFolder CurrentSiteVolumeBinFolder
        {
            get
            {
                // Despite the name, this holds the selection count; count minus one is the index
                // of the last selected item.
                int selectedItemsIndex = TreeViewSiteVolumeBinList.SelectedItems.Count;

                if(selectedItemsIndex > 0)
                {
                    var item = TreeViewSiteVolumeBinList.SelectedItems[selectedItemsIndex - 1];

                    if (item is SiteVolumeBin bin)
                    {
                        return bin.VolumeBinFolder;
                    }
                    
                    if (item is SiteVolumeBinFolder folder)
                    {
                        return folder;
                    }

                    return null;
                }

                // With an empty selection, only folders among the tree's items are considered, so
                // the first folder is returned even if other item types come before it.
                return TreeViewSiteVolumeBinList.Items.OfType<SiteVolumeBinFolder>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Mirrors CurrentSiteVolumeBinFolder on the assignment tree: last selected bin gives its
        /// folder, last selected folder gives itself, other types give null, and an empty selection
        /// gives the first assignment folder.
        /// </summary>
        public AssignVolumeBinFolder CurrentAssignVolumeBinFolder
        {
            get
            {
                int selectedItemsIndex = TreeViewAssignVolumeBinList.SelectedItems.Count;

                if(selectedItemsIndex > 0)
                {
                    var item = TreeViewAssignVolumeBinList.SelectedItems[selectedItemsIndex - 1];

                    if (item is AssignVolumeBin bin)
                    {
                        return bin.VolumeBinFolder;
                    }
                    
                    if (item is AssignVolumeBinFolder folder)
                    {
                        return folder;
                    }

                    return null;
                }

                return TreeViewAssignVolumeBinList.Items.OfType<AssignVolumeBinFolder>().FirstOrDefault();
            }
        }
        #region Command Event Handling Methods

        /// <summary>
        /// Collapse-all is enabled while any folder is expanded and expand-all while any is
        /// collapsed, so with no folders both are disabled; the same pattern holds for the
        /// assignment commands.
        /// </summary>
        private void commandCollapseAllSiteVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project.SortedSiteVolumeBinFolders.Any(f => f.IsExpanded);
        }

        private void commandCollapseAllSiteVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var folder in Project.SortedSiteVolumeBinFolders)
            {
                folder.IsExpanded = false;
            }

            // Focus goes back to the tree after the toolbar or menu action, so keyboard navigation
            // continues in the list whose folders changed.
            Keyboard.Focus(TreeViewSiteVolumeBinList);
        }

        private void commandExpandAllSiteVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project.SortedSiteVolumeBinFolders.Any(f => !f.IsExpanded);
        }

        private void commandExpandAllSiteVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var folder in Project.SortedSiteVolumeBinFolders)
            {
                folder.IsExpanded = true;
            }

            Keyboard.Focus(TreeViewSiteVolumeBinList);
        }

        private void commandCollapseAllAssignVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project.SortedAssignVolumeBinFolders.Any(f => f.IsExpanded);
        }

        private void commandCollapseAllAssignVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var folder in Project.SortedAssignVolumeBinFolders)
            {
                folder.IsExpanded = false;
            }

            Keyboard.Focus(TreeViewAssignVolumeBinList);
        }

        private void commandExpandAllAssignVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project.SortedAssignVolumeBinFolders.Any(f => !f.IsExpanded);
        }

        private void commandExpandAllAssignVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var folder in Project.SortedAssignVolumeBinFolders)
            {
                folder.IsExpanded = true;
            }

            Keyboard.Focus(TreeViewAssignVolumeBinList);
        }
        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Hooks are attached on Loaded rather than in the constructor; the comment below explains
        /// the ItemsSource handling, and the final call applies the current mode once, since the
        /// constructor's subscription only reacts to later changes.
        /// </summary>
        private void thisProjectPane_Loaded(object sender, RoutedEventArgs e)
        {
            // Because of how WPF data binding works, we have to find another way to monitor item source change events
            // on tree views. We're attaching a value change event handler to the DependencyPropertyDescriptor object.
            if (DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(TreeViewMultiSelection)) is DependencyPropertyDescriptor descriptor)
            {
                // AddValueChanged adds a handler on each call, so each Loaded event adds one more
                // ItemsSource handler per tree.
                descriptor.AddValueChanged(treeviewSiteVolumeBinList, SiteVolumesItemsSourceChanged);
                descriptor.AddValueChanged(treeviewAssignVolumeBinList, AssignVolumesItemsSourceChanged);
            }

            // Property changes may be subject to binding changes that cannot be resolved on load.
            treeviewSiteVolumeBinList.PropertyChanged += TreeViewSiteVolumeBinList_PropertyChanged;
            treeviewAssignVolumeBinList.PropertyChanged += TreeviewAssignVolumeBinList_PropertyChanged;
            ShowVolumeBinsOfMode();
        }

        /// <summary>
        /// Only "SelectedItems" changes matter here: three selection properties are re-raised for
        /// bindings, then the compatibility flag and message are recomputed from the new selection.
        /// </summary>
        private void TreeViewSiteVolumeBinList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItems")
            {
                SendPropertyChanged("SelectedSiteVolumeBins");
                SendPropertyChanged("SelectedSiteVolumeBinsExcludeFolders");
                SendPropertyChanged("SelectedSiteVolumeBinsFolders");
                UpdateSelectedSiteVolumeBinsInputDataCompatible();
            }
        }

        /// <summary>
        /// Assignment counterpart of the site handler; it re-raises the two assignment bin
        /// properties and recomputes the assignment compatibility flag and message.
        /// </summary>
        private void TreeviewAssignVolumeBinList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItems")
            {
                SendPropertyChanged("SelectedAssignVolumeBins");
                SendPropertyChanged("SelectedVolumeBinsExcludeFolders");
                UpdateSelectedAssignVolumeBinsInputDataCompatible();
            }
        }

        /// <summary>
        /// When a new item source arrives and nothing is selected, a default bin is selected. If a
        /// selection remains but the tree now has no items, the selection is cleared so it holds
        /// nothing stale.
        /// </summary>
        private void SiteVolumesItemsSourceChanged(object sender, EventArgs e)
        {
            if (Project != null)
            {
                if (TreeViewSiteVolumeBinList.SelectedItems.Count == 0)
                {
                    UpdateSiteVolumesSelectedItem();
                }
                else if (TreeViewSiteVolumeBinList.Items.Count == 0)
                {
                    TreeViewSiteVolumeBinList.SelectedItems.Clear();
                }
            }
        }

        /// <summary>
        /// Assignment items are auto-selected only when nothing is selected and the project reports
        /// assignment folders; unlike the site handler, a remaining selection is never cleared
        /// here.
        /// </summary>
        private void AssignVolumesItemsSourceChanged(object sender, EventArgs e)
        {
            if (TreeViewAssignVolumeBinList.SelectedItems.Count == 0 && Project != null && Project.HasAssignVolumeBinFolders)
            {
                UpdateAssignVolumesSelectedItem();
            }
        }

        /// <summary>
        /// Selects the first bin of the first site folder, and does nothing when there is no folder
        /// or the first folder has no bins; a later folder's bins are never chosen.
        /// </summary>
        private void UpdateSiteVolumesSelectedItem()
        {
            if (Project.SortedSiteVolumeBinFolders.FirstOrDefault() != null)
            {
                if (Project.SortedSiteVolumeBinFolders.FirstOrDefault().SortedVolumeBins.FirstOrDefault() != null)
                {
                    // While the generator status is NotStarted, no item containers exist yet, so
                    // the bin is added to the selection as a data item; otherwise SetSelectedItem
                    // is used on the built tree.
                    if (TreeViewSiteVolumeBinList.ItemContainerGenerator.Status == GeneratorStatus.NotStarted)
                    {
                        TreeViewSiteVolumeBinList.AddToSelection(Project.SortedSiteVolumeBinFolders.FirstOrDefault().SortedVolumeBins.FirstOrDefault());
                    }
                    else
                    {
                        TreeViewSiteVolumeBinList.SetSelectedItem(Project.SortedSiteVolumeBinFolders.FirstOrDefault().SortedVolumeBins.FirstOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Same generator-status choice as UpdateSiteVolumesSelectedItem, but it selects the first
        /// site folder itself instead of a bin inside it.
        /// </summary>
        private void UpdateSiteVolumeBinsFolderSelectedItem()
        {
            if (Project.SortedSiteVolumeBinFolders.FirstOrDefault() != null)
            {
                if (TreeViewSiteVolumeBinList.ItemContainerGenerator.Status == GeneratorStatus.NotStarted)
                {
                    TreeViewSiteVolumeBinList.AddToSelection(Project.SortedSiteVolumeBinFolders.FirstOrDefault());
                }
                else
                {
                    TreeViewSiteVolumeBinList.SetSelectedItem(Project.SortedSiteVolumeBinFolders.FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Assignment counterpart of UpdateSiteVolumesSelectedItem: first bin of the first
        /// assignment folder, chosen by the same generator-status check.
        /// </summary>
        private void UpdateAssignVolumesSelectedItem()
        {
            if (Project.SortedAssignVolumeBinFolders.FirstOrDefault() != null)
            {
                if (Project.SortedAssignVolumeBinFolders.FirstOrDefault().SortedVolumeBins.FirstOrDefault() != null)
                {
                    if (TreeViewAssignVolumeBinList.ItemContainerGenerator.Status == GeneratorStatus.NotStarted)
                    {
                        TreeViewAssignVolumeBinList.AddToSelection(Project.SortedAssignVolumeBinFolders.FirstOrDefault().SortedVolumeBins.FirstOrDefault());
                    }
                    else
                    {
                        TreeViewAssignVolumeBinList.SetSelectedItem(Project.SortedAssignVolumeBinFolders.FirstOrDefault().SortedVolumeBins.FirstOrDefault());
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// On a project change, the base handling runs first, then both selections are emptied so
        /// no bin from the previous project stays selected.
        /// </summary>
        protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.ProjectPropertyChanged(e);

            // SelectedItems is cleared as a collection directly, and then the tree's two notify
            // methods are called after the clear.
            TreeViewSiteVolumeBinList.SelectedItems.Clear();
            TreeViewSiteVolumeBinList.NotifySelectedItemsChanged();
            TreeViewSiteVolumeBinList.NotifySelectedItemEnhancedChanged();

            TreeViewAssignVolumeBinList.SelectedItems.Clear();
            TreeViewAssignVolumeBinList.NotifySelectedItemsChanged();
            TreeViewAssignVolumeBinList.NotifySelectedItemEnhancedChanged();
        }
    }
}
