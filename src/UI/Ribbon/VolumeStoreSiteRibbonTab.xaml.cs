/*
 * Defines the routed commands for the site volume bin store ribbon and registers their handlers as
 * class-level bindings on MainWindow. Availability handlers gate each command on the licence flag,
 * an open project and the kind of items selected in the site volume bin tree, which is either bins
 * or folders. Action handlers read that same selection, create, move, clone or delete bins and
 * folders through the project and folder objects, and then re-select the affected items in the
 * tree. Deletion keeps bins linked to scenarios, skips bins that fail the input-compatibility
 * flag, and warns the user about both. The handlers share the Project and MainWindow members and
 * the tree's SelectedItems collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for VolumeStoreSiteRibbonTab.xaml
    /// </summary>
    public partial class VolumeStoreSiteRibbonTab : BaseSIRibbonTab
    {
        #region Ribbon Commands

        // StorePane SiteVolumeBins
        public static RoutedCommand CreateSiteVehicleVolumeBinCommand = new RoutedCommand("CreateSiteVehicleVolumeBin", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand CreateSitePedestrianVolumeBinCommand = new RoutedCommand("CreateSitePedestrianVolumeBin", typeof (VolumeStoreSiteRibbonTab));
        /// <summary>
        /// Creates a bin in the current or first folder of the project; it is bound to the handler
        /// pair that makes a folder first when the project has none.
        /// </summary>
        public static RoutedCommand CreateVolumeBinCommand = new RoutedCommand("CreateVolumeBin", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand CreateAssignFixedRouteVolumeBinCommand = new RoutedCommand("CreateAssignFixedRouteVolumeBin", typeof (VolumeStoreSiteRibbonTab));

        public static RoutedCommand AddVolumeBinCommand = new RoutedCommand("AddVolumeBin", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand CloneVolumeBinCommand = new RoutedCommand("CloneVolumeBin", typeof (VolumeStoreSiteRibbonTab));

        public static RoutedCommand VolumeBinCalculatorCommand = new RoutedCommand("VolumeBinCalculator", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand SiteVolumeBinInputVolumesDisplayCommand = new RoutedCommand("SiteVolumeBinInputVolumesDisplay", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand SelectAllSiteBinsInFolderCommand = new RoutedCommand("SelectAllSiteBinsInFolder", typeof (VolumeStoreSiteRibbonTab));

        public static RoutedCommand ModifyVolumeBinCommand = new RoutedCommand("ModifyVolumeBin", typeof (VolumeStoreSiteRibbonTab));

        /// <summary>
        /// MoveUp and MoveDown reorder either the selected bins within their folder or the selected
        /// folders within the project, but not a mix of the two.
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand("MoveUp", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand MoveDownCommand = new RoutedCommand("MoveDown", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand DeleteCommand = new RoutedCommand("Delete", typeof (VolumeStoreSiteRibbonTab));

        public static RoutedCommand NewFolderCommand = new RoutedCommand("NewFolder", typeof (VolumeStoreSiteRibbonTab));
        /// <summary>
        /// MoveTo takes its target folder from the command parameter, not from the selection.
        /// </summary>
        public static RoutedCommand MoveToCommand = new RoutedCommand("MoveTo", typeof (VolumeStoreSiteRibbonTab));

        public static RoutedCommand ImportCommand = new RoutedCommand("Import", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand ExportCommand = new RoutedCommand("Export", typeof (VolumeStoreSiteRibbonTab));

        /// <summary>
        /// CollapseAll and ExpandAll set the expanded flag on every folder in the project, not just
        /// the selected ones.
        /// </summary>
        public static RoutedCommand CollapseAllCommand = new RoutedCommand("CollapseAll", typeof (VolumeStoreSiteRibbonTab));
        public static RoutedCommand ExpandAllCommand = new RoutedCommand("ExpandAll", typeof (VolumeStoreSiteRibbonTab));

        #endregion

        // Constructor
        public VolumeStoreSiteRibbonTab()
        {
            // The markup must load before the bindings are registered, because the MoveTo
            // availability handler writes to ribbonMenuButtonMoveTo, which InitializeComponent
            // assigns.
            InitializeComponent();
            // Registers the handlers once the instance is built, because the handlers are instance
            // methods that rely on this tab's MainWindow and Project.
            CreateCommandBindings();
        }

        // Register command bindings
        private void CreateCommandBindings()
        {
            // StorePane SiteVolumeBins
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(CreateVolumeBinCommand, commandCreateVolumeBin_Executed, commandCreateVolumeBin_CanExecute));
            // Each binding is attached to the MainWindow type rather than to this tab, so the
            // handlers run for these commands when they are routed through a MainWindow, wherever
            // the invoking control sits.
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(MoveUpCommand, commandMoveUp_Executed, commandMoveUp_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(MoveDownCommand, commandMoveDown_Executed, commandMoveDown_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(DeleteCommand, commandDelete_Executed, commandDelete_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(NewFolderCommand, commandNewFolder_Executed, commandNewFolder_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(MoveToCommand, commandMoveTo_Executed, commandMoveTo_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ImportCommand, commandImport_Executed, commandImport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ExportCommand, commandExport_Executed, commandExport_CanExecute));

            // StorePane SiteVolumeBins - Edit group
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(AddVolumeBinCommand, commandAddVolumeBin_Executed, commandAddVolumeBin_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(CloneVolumeBinCommand, commandCloneVolumeBin_Executed, commandCloneVolumeBin_CanExecute));

            // StorePane SiteVolumeBins - Tools group
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(VolumeBinCalculatorCommand, commandVolumeBinCalculator_Executed, commandVolumeBinCalculator_CanExecute));
            // Select-all needs a folder as the command parameter; the input-volumes display reuses
            // the clone check for its availability.
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(SelectAllSiteBinsInFolderCommand, commandSelectAllSiteBinsInFolder_Executed, commandSelectAllSiteBinsInFolder_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(SiteVolumeBinInputVolumesDisplayCommand, commandSiteVolumeBinInputVolumesDisplay_Executed, commandSiteVolumeBinInputVolumesDisplay_CanExecute));

            // StorePane SiteVolumeBins - View group
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(CollapseAllCommand, commandCollapseAll_Executed, commandCollapseAll_CanExecute));
            // Each of the two View commands is enabled only when at least one folder is in the
            // opposite expanded state.
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ExpandAllCommand, commandExpandAll_Executed, commandExpandAll_CanExecute));
        }

        #region Event Handlers

        // StorePane SiteVolumeBins
        private void commandCreateVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The licence flag is read as a dependency property value and cast to bool, so the
            // command is disabled exactly while the product is unlicensed.
            e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        private void commandCreateVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The target folder is chosen in order: a new folder when the project has none,
            // otherwise the pane's current folder, otherwise the first folder.
            SiteVolumeBinFolder volumeBinFolder;

            // A brand-new project has no folders, so one is created here and the new bin has
            // somewhere to go.
            if (!Project.HasSiteVolumeBinFolders)
                volumeBinFolder = Project.AddNewSiteVolumeBinFolder();
            else
                volumeBinFolder = MainWindow.volumeStoreProjectPane.CurrentSiteVolumeBinFolder ?? Project.SiteVolumeBinFolders.First();

            // Guards against either source yielding no folder before a bin is added to it.
            if (volumeBinFolder == null)
            {
                ShowErrorMessage("No Site Volume Bin Folder found");
                return;
            }

            // The new bin is built from the model named by the signature stored in the user
            // options.
            Model userModel = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);
            volumeBinFolder.AddNewVolumeBin(userModel);
        }

        /// <summary>
        /// Moving up is allowed for bins only when every selected bin shares one folder and none is
        /// already at the top of it; for folders, only when the topmost folder is not selected.
        /// </summary>
        private void commandMoveUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
                e.CanExecute = false;
                return;
            }

            if (Project == null)
            {
                e.CanExecute = false;
                return;
            }

            // Both queries are lazy over SelectedItems, so each Any call below re-reads the
            // current selection.
            IEnumerable<SiteVolumeBin> siteVolumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>();
            IEnumerable<SiteVolumeBinFolder> siteVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>();

            // A mixed selection of bins and folders is never movable.
            if (siteVolumeBinFolders.Any() && siteVolumeBins.Any())
                e.CanExecute = false;
            else if (siteVolumeBins.Any() && siteVolumeBins.Select(s => s.VolumeBinFolder).Distinct().Count() == 1)
            {
                // Starts true and is cleared if any selected bin is the first in its folder's
                // sorted order; for example, with bins at the top and third places selected the
                // command is disabled.
                e.CanExecute = true;

                foreach (SiteVolumeBin siteVolumeBinAsset in siteVolumeBins)
                {
                    if (siteVolumeBinAsset.VolumeBinFolder != null &&
                        siteVolumeBinAsset.VolumeBinFolder.SortedVolumeBins.Any() &&
                        siteVolumeBinAsset == siteVolumeBinAsset.VolumeBinFolder.SortedVolumeBins.First())
                        e.CanExecute = false;
                }
            }
            else if (!siteVolumeBinFolders.Any())
                e.CanExecute = false;
            else if (!Project.SortedSiteVolumeBinFolders.Any())
                e.CanExecute = false;
            else if (siteVolumeBinFolders.Contains(Project.SortedSiteVolumeBinFolders.First()))
                e.CanExecute = false;
            else
                e.CanExecute = true;
        }

        /// <summary>
        /// Moves each selected folder, or each selected bin, one place up and then re-selects the
        /// same items.
        /// </summary>
        private void commandMoveUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Copied to a list so the selection is fixed before the moves reorder the tree.
            IEnumerable<SiteVolumeBinFolder> siteVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>().ToList();

            if (siteVolumeBinFolders.Any())
            {
                // Ascending Position order moves the highest item first; for folders at places 3
                // and 4, folder 3 moves to 2 and then folder 4 moves to 3, so the block keeps its
                // internal order.
                foreach (SiteVolumeBinFolder volumeBinFolder in siteVolumeBinFolders.OrderBy(n => n.Position).ToArray())
                {
                    // The top folder cannot go higher and is left where it is.
                    if (volumeBinFolder == Project.SortedSiteVolumeBinFolders.First())
                        continue;

                    Project.MoveSiteVolumeBinFolder(volumeBinFolder, true);
                }

                // The moved folders are selected again in the tree.
                MainWindow.TreeViewSiteVolumeBins.ReapplySelections(siteVolumeBinFolders.ToList<object>());
            }
            else
            {
                // Bins are handled only when no folder is selected, which matches the rule that a
                // mixed selection is disabled.
                IEnumerable<SiteVolumeBin> volumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>().ToList();

                if (volumeBins.Any())
                {
                    // The same ascending order keeps a block of adjacent bins in relative order
                    // while each moves up one place within its own folder.
                    foreach (SiteVolumeBin volumeBin in volumeBins.OrderBy(n => n.Position).ToArray())
                    {
                        // A bin already first in its folder is skipped.
                        if (volumeBin == volumeBin.VolumeBinFolder.SortedVolumeBins.First())
                            continue;

                        volumeBin.VolumeBinFolder.MoveVolumeBinUp(volumeBin);
                    }

                    // The moved bins are selected again in the tree.
                    MainWindow.TreeViewSiteVolumeBins.ReapplySelections(volumeBins.ToList<object>());
                }
            }
        }

        /// <summary>
        /// Mirrors the move-up rule with the last position: disabled for mixed selections, for bins
        /// from more than one folder, and for a selection that includes the bottom bin or the
        /// bottom folder.
        /// </summary>
        private void commandMoveDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
                e.CanExecute = false;
                return;
            }

            if (Project == null)
            {
                e.CanExecute = false;
                return;
            }

            // Lazy queries over the live selection, evaluated on each Any or Count call.
            IEnumerable<SiteVolumeBin> siteVolumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>();
            IEnumerable<SiteVolumeBinFolder> siteVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>();

            if (siteVolumeBinFolders.Any() && siteVolumeBins.Any())
                e.CanExecute = false;
            else if (siteVolumeBins.Any() && siteVolumeBins.Select(s => s.VolumeBinFolder).Distinct().Count() == 1)
            {
                // Starts true and is cleared if any selected bin is last in its folder's sorted
                // order.
                e.CanExecute = true;

                foreach (SiteVolumeBin volumeBinAsset in siteVolumeBins)
                {
                    if (volumeBinAsset.VolumeBinFolder != null &&
                        volumeBinAsset.VolumeBinFolder.SortedVolumeBins.Any() &&
                        volumeBinAsset == volumeBinAsset.VolumeBinFolder.SortedVolumeBins.Last())
                        e.CanExecute = false;
                }
            }
            else if (!siteVolumeBinFolders.Any())
                e.CanExecute = false;
            else if (!Project.SortedSiteVolumeBinFolders.Any())
                e.CanExecute = false;
            else if (siteVolumeBinFolders.Contains(Project.SortedSiteVolumeBinFolders.Last()))
                e.CanExecute = false;
            else
                e.CanExecute = true;
        }

        private void commandMoveDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Not copied to a list, so this query re-reads SelectedItems wherever it is
            // enumerated, including in the re-selection call below.
            IEnumerable<SiteVolumeBinFolder> siteVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>();

            if (siteVolumeBinFolders.Any())
            {
                // Descending Position order moves the lowest item first; for folders at places 2
                // and 3 of 5, folder 3 moves to 4 and then folder 2 moves to 3, so the pair stays
                // together.
                foreach (SiteVolumeBinFolder volumeBinFolder in siteVolumeBinFolders.OrderByDescending(n => n.Position))
                {
                    // The bottom folder cannot go lower and is left where it is.
                    if (volumeBinFolder == Project.SortedSiteVolumeBinFolders.Last())
                        continue;

                    Project.MoveSiteVolumeBinFolder(volumeBinFolder, false);
                }

                // The moved folders are selected again in the tree.
                MainWindow.TreeViewSiteVolumeBins.ReapplySelections(siteVolumeBinFolders.ToList<object>());
            }
            else
            {
                IEnumerable<SiteVolumeBin> volumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>();

                if (volumeBins.Any())
                {
                    // Bins are moved down within their own folder, starting with the lowest, and a
                    // bin already last in its folder is skipped.
                    foreach (SiteVolumeBin volumeBin in volumeBins.OrderByDescending(n => n.Position))
                    {
                        if (volumeBin == volumeBin.VolumeBinFolder.SortedVolumeBins.Last())
                            continue;

                        volumeBin.VolumeBinFolder.MoveVolumeBinDown(volumeBin);
                    }

                    // The moved bins are selected again in the tree.
                    MainWindow.TreeViewSiteVolumeBins.ReapplySelections(volumeBins.ToList<object>());
                }
            }
        }

        /// <summary>
        /// For folders, deletion is possible if at least one selected folder holds no
        /// input-incompatible bin; an empty folder qualifies. For bins alone, at least one selected
        /// bin must be input-compatible.
        /// </summary>
        private void commandDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            // CheckLicence and the Project null test come first, so the selection is read only
            // when a project is open and something is selected.
            if (CheckLicence() && Project != null && MainWindow.TreeViewSiteVolumeBins.SelectedItems.Count > 0)
            {
                IEnumerable<SiteVolumeBinFolder> siteVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>();

                if (siteVolumeBinFolders.Any())
                    canExecute = siteVolumeBinFolders.Any(f => !f.VolumeBins.Any(b => !b.IsInputDataCompatible));
                else
                    canExecute = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>().Any(s => s.IsInputDataCompatible);
            }

            // Stays false when the licence, project or selection test above fails.
            e.CanExecute = canExecute;
        }

        /// <summary>
        /// Deletes the selected bins first, then the selected folders, so a mixed selection goes
        /// through both passes. Bins linked to scenarios and input-incompatible bins are never
        /// deleted, and the folder pass can return early without undoing the bins already deleted.
        /// </summary>
        private void commandDelete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<SiteVolumeBin> siteVolumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>().ToList();
            List<SiteVolumeBinFolder> siteVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>().ToList();

            // Several bins get a single yes/no confirmation, followed by one warning per
            // compatible bin that is linked to scenarios.
            if (siteVolumeBins.Count() > 1)
            {
                if (MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinsWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // Starts as OK so that the delete step still runs when no linked bins trigger
                    // a warning.
                    MessageBoxResult result = MessageBoxResult.OK;

                    // Each warning names the bin that will be kept; choosing Cancel on any warning
                    // stops the remaining warnings and skips the deletion.
                    foreach (SiteVolumeBin b in siteVolumeBins.Where(s => s.IsInputDataCompatible && s.LinkedSiteScenarios.Any()))
                    {
                        result = MessageBox.Show(String.Format(Application.Current.TryFindResource("msgboxtextDeleteSiteVolumeBinLinkedWarning2") as string, b.Name), Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning);

                        if (result == MessageBoxResult.Cancel)
                            break;
                    }

                    if (result != MessageBoxResult.Cancel)
                    {
                        // Only compatible, unlinked bins are deleted, grouped by their folder so
                        // each folder removes its own bins in one call.
                        var groupedSVBs = siteVolumeBins.Where(s => s.IsInputDataCompatible && !s.LinkedSiteScenarios.Any()).GroupBy(b => b.VolumeBinFolder);
                        // This list is not filtered on compatibility, so a linked incompatible bin
                        // is also re-selected afterwards.
                        List<SiteVolumeBin> linkedVolumeBins = siteVolumeBins.Where(s => s.LinkedSiteScenarios.Any()).ToList();

                        // Counts the bins that will be deleted; for example, with 5 selected and 2
                        // linked the count is 3.
                        int count = 0;
                        foreach (var volumeBin in groupedSVBs)
                            count += volumeBin.ToList().Count();

                        // Clears the selection before the bins disappear from the tree.
                        MainWindow.TreeViewSiteVolumeBins.DeselectAll();

                        foreach (IGrouping<SiteVolumeBinFolder, SiteVolumeBin> volumeBins in groupedSVBs)
                        {
                            // Closes any open tabs for these bins before the folder drops them.
                            TabItemsManager.RemoveSiteVolumeBinTabItems(volumeBins.ToList());
                            volumeBins.Key.DeleteVolumeBins(volumeBins.ToList());
                        }

                        // Keep the linked bins selected
                        if (count != siteVolumeBins.Count)
                        {
                            MainWindow.TreeViewSiteVolumeBins.DeselectAll();
                            MainWindow.TreeViewSiteVolumeBins.ReapplySelections(linkedVolumeBins.Cast<object>().ToList());
                        }
                    }
                }
            }
            else if (siteVolumeBins.Count == 1)
            {
                // A lone incompatible bin gives null here and nothing happens.
                SiteVolumeBin siteVolumeBin = siteVolumeBins.FirstOrDefault(b => b.IsInputDataCompatible);

                if (siteVolumeBin != null)
                {
                    // A linked bin is never deleted; the user only sees an OK warning.
                    if (siteVolumeBin.LinkedSiteScenarios.Any())
                        MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteSiteVolumeBinLinkedWarning1") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                    else if (MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    {
                        MainWindow.TreeViewSiteVolumeBins.DeselectAll();
                        // Passes the one-element selection list, which holds the same bin being
                        // deleted.
                        TabItemsManager.RemoveSiteVolumeBinTabItems(siteVolumeBins);

                        siteVolumeBin.VolumeBinFolder.DeleteVolumeBins(new[]
                        {
                            siteVolumeBin
                        });
                    }
                }
            }

            // Folder deletion: several folders get a yes/no confirmation, declining it returns at
            // once, and bins already deleted above stay deleted.
            if (siteVolumeBinFolders.Count > 1)
            {
                if (MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinFoldersWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                    return;

                // Starts as OK so that deletion goes ahead when no folder needs a linked-bin
                // warning.
                MessageBoxResult result = MessageBoxResult.OK;

                // Folders holding bins linked to scenarios
                List<SiteVolumeBinFolder> linkedFolders = siteVolumeBinFolders.Where(f => !f.VolumeBins.Any(s => !s.IsInputDataCompatible) && f.VolumeBins.Any(s => s.LinkedSiteScenarios.Any())).ToList();
                foreach (SiteVolumeBinFolder folder in linkedFolders)
                {
                    result = MessageBox.Show(String.Format(Application.Current.TryFindResource("msgboxtextDeleteFolderSiteVolumeBinLinkedWarning") as string, folder.Name), Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning);

                    // Cancel on any warning stops the remaining warnings and the whole folder
                    // deletion.
                    if (result == MessageBoxResult.Cancel)
                        break;
                }

                if (result == MessageBoxResult.Cancel)
                    return;

                // Only folders whose bins are all compatible and all unlinked are deleted; an
                // empty folder qualifies.
                IEnumerable<SiteVolumeBinFolder> compatibleFolders = siteVolumeBinFolders.Where(f => !f.VolumeBins.Any(s => !s.IsInputDataCompatible || s.LinkedSiteScenarios.Any()));
                foreach (SiteVolumeBinFolder folder in compatibleFolders)
                {
                    // Closes tabs for the folder's bins before the folder is removed.
                    TabItemsManager.RemoveSiteVolumeBinTabItems(folder.VolumeBins);
                    Project.DeleteSiteVolumeBinFolder(folder);
                }

                // Folders kept because of linked bins are selected again after the others are
                // deleted.
                if (linkedFolders.Any())
                {
                    MainWindow.TreeViewSiteVolumeBins.DeselectAll();
                    MainWindow.TreeViewSiteVolumeBins.ReapplySelections(linkedFolders.Cast<object>().ToList());
                }
            }
            else if (siteVolumeBinFolders.Count == 1)
            {
                // A single folder holding any incompatible bin gives null and the command does
                // nothing.
                SiteVolumeBinFolder folder = siteVolumeBinFolders.FirstOrDefault(f => !f.VolumeBins.Any(b => !b.IsInputDataCompatible));

                if (folder == null)
                    return;

                if (MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinFolderWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                    return;

                // A folder with a linked bin is kept and the user is warned after confirming;
                // otherwise its bin tabs are closed and the folder is deleted.
                if (folder.VolumeBins.Any(s => s.LinkedSiteScenarios.Any()))
                    MessageBox.Show(String.Format(Application.Current.TryFindResource("msgboxtextDeleteFolderSiteVolumeBinLinkedWarning") as string, folder.Name), Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                else
                {
                    TabItemsManager.RemoveSiteVolumeBinTabItems(folder.VolumeBins);
                    Project.DeleteSiteVolumeBinFolder(folder);
                }
            }
        }

        /// <summary>
        /// New folders need a licence and an open project.
        /// </summary>
        private void commandNewFolder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project != null;
        }

        private void commandNewFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The new folder is added to the project and the tree picks it up through its own item
            // source.
            Project.AddNewSiteVolumeBinFolder();

            // When nothing is selected, the first tree item is selected so that selection-based
            // commands have something to act on.
            if (MainWindow.TreeViewSiteVolumeBins.SelectedItems.Count == 0 && MainWindow.TreeViewSiteVolumeBins.Items.Count > 0)
                MainWindow.TreeViewSiteVolumeBins.SelectedItems.Add(MainWindow.TreeViewSiteVolumeBins.Items.GetItemAt(0));
        }

        /// <summary>
        /// MoveTo is available only for a selection made of bins alone; no licence or project check
        /// is made here.
        /// </summary>
        private void commandMoveTo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<SiteVolumeBin> siteVolumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>();

            if (!MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>().Any() && siteVolumeBins.Any())
            {
                e.CanExecute = true;
                // The menu button's IsEnabled is set directly in both branches to track the
                // command state.
                ribbonMenuButtonMoveTo.IsEnabled = true;
            }
            else
            {
                ribbonMenuButtonMoveTo.IsEnabled = false;
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// The target folder comes from the command parameter; anything that is not a
        /// SiteVolumeBinFolder is passed on as null.
        /// </summary>
        private void commandMoveTo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<SiteVolumeBin> volumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>();
            SiteVolumeBinFolder folder = e.Parameter as SiteVolumeBinFolder;

            Project.MoveSiteVolumeBinsToFolder(volumeBins, folder);
            // The query is lazy, so this re-reads the selection after the move before selecting
            // those bins again.
            MainWindow.TreeViewSiteVolumeBins.ReapplySelections(volumeBins.ToList<object>());
        }

        private void commandImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// Asks for a single project file, then opens the import dialog for it.
        /// </summary>
        private void commandImport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = false;
            // The filter string is read from application resources; when the key is missing, the
            // as-cast yields null.
            openFileDialog.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string;

            bool? result = openFileDialog.ShowDialog();

            // A dialog closed without a choice returns false or null, and GetValueOrDefault turns
            // both into no action.
            if (result.GetValueOrDefault())
            {
                new ImportVolumeBinFromProjectDialog
                {
                    // The dialog gets the name of the pane's current folder, or the literal "None"
                    // when no folder is current.
                    CurrentSiteVolumeBinFolder = (MainWindow.volumeStoreProjectPane.CurrentSiteVolumeBinFolder != null ?
                        MainWindow.volumeStoreProjectPane.CurrentSiteVolumeBinFolder.Name : "None"),
                    Owner = MainWindow,
                    ProjectFilename = openFileDialog.FileName,
                }.ShowDialog();
            }
        }

        private void commandExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        private void commandExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void commandAddVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);

        private void commandAddVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void commandCloneVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckSiteVolumeBinInputCanExecute();

        /// <summary>
        /// Selected folders are cloned as a whole at project level, and each compatible selected
        /// bin is then cloned inside its own folder.
        /// </summary>
        private void commandCloneVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Incompatible bins are dropped here, so only compatible ones are cloned individually.
            List<SiteVolumeBin> inputVolumeBins = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>().Where(b => b.IsInputDataCompatible).ToList();
            List<SiteVolumeBinFolder> inputVolumeBinFolders = MainWindow.TreeViewSiteVolumeBins.SelectedItems.OfType<SiteVolumeBinFolder>().ToList();

            // Naming, placement and ID options are stored as integers in user options and cast to
            // their enums; note the argument order here differs from the per-bin call below.
            if (inputVolumeBinFolders.Count > 0)
                Project.CloneSiteVolumeBinFolders(inputVolumeBinFolders, (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option, (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);

            // Each bin is cloned by its own folder, with the ID separator option passed as well.
            foreach (SiteVolumeBin inputVolumeBin in inputVolumeBins)
                inputVolumeBin.VolumeBinFolder.CloneVolumeBin(inputVolumeBin, (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option, (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_separator_option);
        }

        private void commandSiteVolumeBinInputVolumesDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckSiteVolumeBinInputCanExecute();

        /// <summary>
        /// Opens a standard report tab for the compatible bins selected in the pane, but only after
        /// the optional folder-selection confirmation passes.
        /// </summary>
        private void commandSiteVolumeBinInputVolumesDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckAndConfirmFolderSelection())
            {
                // Incompatible bins are left out of the report input.
                IEnumerable<SiteVolumeBin> inputSiteVolumeBins = MainWindow.volumeStoreProjectPane.SelectedSiteVolumeBins.Where(b => b.IsInputDataCompatible);
                // ShowOrCreate is given the compatible bins and the project along with its two
                // numeric arguments.
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(12, 501, inputSiteVolumeBins, Project);
            }
        }

        /// <summary>
        /// Besides the licence, the calculator needs a project that already holds site volume bins;
        /// the null-conditional call covers a missing MainWindow.
        /// </summary>
        private void commandVolumeBinCalculator_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && MainWindow?.Project != null && MainWindow.Project.HasSiteVolumeBins;

        /// <summary>
        /// Makes sure a folder exists, creating one when the project has none, before the
        /// calculator dialog opens.
        /// </summary>
        private void commandVolumeBinCalculator_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SiteVolumeBinFolder volumeBinFolder;

            if (Project.HasSiteVolumeBinFolders)
                volumeBinFolder = MainWindow.volumeStoreProjectPane.CurrentSiteVolumeBinFolder ?? Project.SiteVolumeBinFolders.First();
            else
                volumeBinFolder = Project.AddNewSiteVolumeBinFolder();

            // Shows an error and stops when neither source gives a folder.
            if (volumeBinFolder == null)
            {
                ShowErrorMessage("No Site Volume Bin Folder found");
                return;
            }

            // The dialog is modal, owned by the main window, and opened with its process button
            // hidden.
            new SiteVolumeBinCalculatorDialog {ShowProcessButton = false, Owner = MainWindow, Project = MainWindow.Project}.ShowDialog();
        }

        /// <summary>
        /// Adds every bin of the folder given as the parameter to the current bin selection.
        /// </summary>
        private void commandSelectAllSiteBinsInFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Does nothing unless the parameter is a folder.
            if (!(e.Parameter is SiteVolumeBinFolder selectedFolder))
                return;

            // Selected folders are cleared first so that the result holds only bins.
            if (MainWindow.volumeStoreProjectPane.SelectedSiteVolumeBinsFolders.Any())
                MainWindow.volumeStoreProjectPane.treeviewSiteVolumeBinList.DeselectAll();

            List<SiteVolumeBin> siteVolumeBins = selectedFolder.SortedVolumeBins.ToList();
            // Union drops duplicates; with bins A and B selected and a folder holding B and C, the
            // selection becomes A, B, C.
            List<object> list = MainWindow.volumeStoreProjectPane.treeviewSiteVolumeBinList.SelectedItems.OfType<SiteVolumeBin>().ToList().Union(siteVolumeBins).Cast<object>().ToList();
            MainWindow.volumeStoreProjectPane.treeviewSiteVolumeBinList.ReapplySelections(list);
        }

        /// <summary>
        /// Enabled only with a licence, an open project that has bins, and a folder parameter that
        /// holds at least one bin.
        /// </summary>
        private void commandSelectAllSiteBinsInFolder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project != null && Project.HasSiteVolumeBins && e.Parameter is SiteVolumeBinFolder;

            // An empty folder disables the command even when the project holds bins elsewhere.
            if (e.CanExecute && e.Parameter is SiteVolumeBinFolder folder && !folder.HasVolumeBins)
                e.CanExecute = false;
        }

        /// <summary>
        /// Disabled while there is no project (between closing one project and opening the next).
        /// </summary>
        private void commandCollapseAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = Project != null && Project.SortedSiteVolumeBinFolders.Any(f => f.IsExpanded);

        /// <summary>
        /// Collapses every folder, then returns keyboard focus to the bin tree.
        /// </summary>
        private void commandCollapseAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (SiteVolumeBinFolder folder in Project.SortedSiteVolumeBinFolders)
                folder.IsExpanded = false;

            Keyboard.Focus(MainWindow.volumeStoreProjectPane.treeviewSiteVolumeBinList);
        }

        /// <summary>
        /// Enabled while an open project has at least one collapsed folder.
        /// </summary>
        private void commandExpandAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = Project != null && Project.SortedSiteVolumeBinFolders.Any(f => !f.IsExpanded);

        /// <summary>
        /// Expands every folder, then returns keyboard focus to the bin tree.
        /// </summary>
        private void commandExpandAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (SiteVolumeBinFolder folder in Project.SortedSiteVolumeBinFolders)
                folder.IsExpanded = true;

            Keyboard.Focus(MainWindow.volumeStoreProjectPane.treeviewSiteVolumeBinList);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Returns true straight away unless the user option asks for the report-opening message
        /// and at least one folder is selected; in that case the prompt's answer decides.
        /// </summary>
        private bool CheckAndConfirmFolderSelection()
        {
            if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message &&
                MainWindow.volumeStoreProjectPane.SelectedSiteVolumeBinsFolders.Any())
                return PromptFolderSelectedConfirmationMessage();

            return true;
        }

        #endregion
    }
}
