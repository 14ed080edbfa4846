/*
 * A ribbon tab that manages assign volume bins and their folders in the project tree. It creates,
 * reorders, deletes, moves, clones and imports bins, and opens the bin calculator and OD volume
 * reports. The constructor registers class-level command bindings on MainWindow, pairing routed
 * commands with CanExecute and Executed handlers. The CanExecute handlers check the licence,
 * whether a project is loaded and what is selected in MainWindow.TreeViewAssignVolumeBins. The
 * Executed handlers read that same selection, call project or folder methods, and then often
 * restore the selection with ReapplySelections. Several handlers also read user options from
 * UserSettingsManager: ID suffix, naming, placement and OD report layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.Licensing;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class VolumeStoreAssignRibbonTab : BaseSIRibbonTab
    {
        public static RoutedCommand CreateSiteVehicleVolumeBinCommand = new RoutedCommand("CreateSiteVehicleVolumeBin", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand CreateSitePedestrianVolumeBinCommand = new RoutedCommand("CreateSitePedestrianVolumeBin", typeof(VolumeStoreAssignRibbonTab));

        /// <summary>
        /// Commands for creating and working with bins. Each one bound in CreateCommandBindings is
        /// handled on the MainWindow class, so a ribbon control inside a MainWindow can raise it by
        /// reference to these static fields.
        /// </summary>
        public static RoutedCommand CreateVolumeBinCommand = new RoutedCommand("CreateVolumeBin", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand CreateAssignFixedRouteVolumeBinCommand = new RoutedCommand("CreateAssignFixedRouteVolumeBin", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand AddVolumeBinCommand = new RoutedCommand("AddVolumeBin", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand CloneVolumeBinCommand = new RoutedCommand("CloneVolumeBin", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand VolumeBinCalculatorCommand = new RoutedCommand("VolumeBinCalculator", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand ODVolumesCommand = new RoutedCommand("ODVolumes", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand ModifyVolumeBinCommand = new RoutedCommand("ModifyVolumeBin", typeof(VolumeStoreAssignRibbonTab));

        /// <summary>
        /// Commands that edit the tree: reorder, delete, add a folder, move to a folder, import and
        /// export. Their CanExecute handlers look at the current tree selection.
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand("MoveUp", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand MoveDownCommand = new RoutedCommand("MoveDown", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand DeleteCommand = new RoutedCommand("Delete", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand NewFolderCommand = new RoutedCommand("NewFolder", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand MoveToCommand = new RoutedCommand("MoveTo", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand ImportCommand = new RoutedCommand("Import", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand ExportCommand = new RoutedCommand("Export", typeof(VolumeStoreAssignRibbonTab));

        /// <summary>
        /// Commands that change tree selection and expansion rather than project data.
        /// </summary>
        public static RoutedCommand SelectAllAssignBinsInFolderCommand = new RoutedCommand("SelectAllAssignBinsInFolder", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand CollapseAllCommand = new RoutedCommand("CollapseAll", typeof(VolumeStoreAssignRibbonTab));
        public static RoutedCommand ExpandAllCommand = new RoutedCommand("ExpandAll", typeof(VolumeStoreAssignRibbonTab));

        public VolumeStoreAssignRibbonTab()
        {
            // InitializeComponent runs first so that the named ribbon controls set by some
            // CanExecute handlers, such as ribbonMenuButtonMoveTo and ButtonODVolumes, exist
            // before any binding can fire.
            InitializeComponent();
            CreateCommandBindings();
        }

        /// <summary>
        /// Registers each binding on the MainWindow type rather than on this tab. A command routed
        /// through a MainWindow therefore reaches these handlers wherever the focus is inside that
        /// window.
        /// </summary>
        private void CreateCommandBindings()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(CreateVolumeBinCommand, commandCreateVolumeBin_Executed, commandCreateVolumeBin_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MoveUpCommand, commandMoveUp_Executed, commandMoveUp_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MoveDownCommand, commandMoveDown_Executed, commandMoveDown_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(DeleteCommand, commandDelete_Executed, commandDelete_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NewFolderCommand, commandNewFolder_Executed, commandNewFolder_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MoveToCommand, commandMoveTo_Executed, commandMoveTo_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ImportCommand, commandImport_Executed, commandImport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ExportCommand, commandExport_Executed, commandExport_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AddVolumeBinCommand, commandAddVolumeBin_Executed, commandAddVolumeBin_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(CloneVolumeBinCommand, commandCloneVolumeBin_Executed, commandCloneVolumeBin_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(VolumeBinCalculatorCommand, commandVolumeBinCalculator_Executed, commandVolumeBinCalculator_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ODVolumesCommand, commandODVolumes_Executed, commandODVolumes_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SelectAllAssignBinsInFolderCommand, commandSelectAllAssignBinsInFolder_Executed, commandSelectAllAssignBinsInFolder_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(CollapseAllCommand, commandCollapseAll_Executed, commandCollapseAll_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ExpandAllCommand, commandExpandAll_Executed, commandExpandAll_CanExecute));
        }

        /// <summary>
        /// Returns true only when the application is licensed and the assign feature is enabled.
        /// The feature flag is read only after the licence check passes.
        /// </summary>
        private bool CheckAssignIsPermitted()
        {
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
                return false;
            }

            return (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsAssignFeatureEnabledProperty);
        }

        private void commandCreateVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignIsPermitted();
        }

        /// <summary>
        /// Picks a target folder and asks the user for a zone count. It then adds a bin built from
        /// the model named in user options, fills it with that many zones and one volume set, and
        /// raises a data-change event.
        /// </summary>
        private void commandCreateVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AssignVolumeBinFolder folder;

            // Folder choice: create a folder when the project has none, otherwise use the pane's
            // current folder, or the first folder when nothing is current. A folder created here
            // is kept even if the dialog below is cancelled.
            if (Project.HasAssignVolumeBinFolders == false)
            {
                folder = Project.AddNewAssignVolumeBinFolder();
            }
            else if (MainWindow.volumeStoreProjectPane.CurrentAssignVolumeBinFolder == null)
            {
                // Select the first folder in the first position (don't have to sort: the first one is always in the first position)
                folder = Project.AssignVolumeBinFolders.FirstOrDefault();
            }
            else
            {
                folder = MainWindow.volumeStoreProjectPane.CurrentAssignVolumeBinFolder;
            }

            // Fallback so a folder always exists before the bin is added, in case FirstOrDefault
            // found nothing.
            if (folder == null)
            {
                folder = Project.AddNewAssignVolumeBinFolder();
            }

            NewVolumeBinZoneCountDialog dialog = new NewVolumeBinZoneCountDialog();
            dialog.Owner = MainWindow;

            bool? result = dialog.ShowDialog();
            if (result != true)
            {
                return;
            }

            // The new bin is created from the model that the user options signature refers to. It
            // is then filled step by step below.
            var modelSchema = folder.AddNewVolumeBin(SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature));

            int zonecount = dialog.ZoneCount;

            // For example, a ZoneCount of 3 adds three zones, each with a numeric ID suffix,
            // whatever the user's ID suffix option is.
            for (int loop = 0; loop < zonecount; loop++)
            {
                modelSchema.AddNewZoneWithIDOption(enumSIIDSuffixOptions.IDNumeric);
            }

            // The trip matrix zones are rebuilt only after all zones exist, so the matrix covers
            // every zone added in the loop. The volume set, unlike the zones, takes the user's ID
            // suffix option.
            modelSchema.UpdateTripMatrixZones();
            modelSchema.AddNewVolumeSetWithIDOption((enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);
            // The add event above saved the zone group alone; this one saves its zones, trip
            // matrix zones and volume set.
            Project.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, modelSchema.Name, modelSchema.Position, modelSchema);
        }

        /// <summary>
        /// Enables Move Up for one of two kinds of selection. The first is bins that all share one
        /// folder, none of which is that folder's first bin. The second is folders, none of which
        /// is the project's first folder. Unlicensed use, no project and mixed bin and folder
        /// selections are rejected.
        /// </summary>
        private void commandMoveUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) || Project == null)
            {
                e.CanExecute = false;
                return;
            }

            IEnumerable<AssignVolumeBin> selectedBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();
            var selectedBinFolders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>();

            // Bins and folders can't be moved together
            if (selectedBinFolders.Any() && selectedBins.Any())
            {
                e.CanExecute = false;
                return;
            }

            // Bins can only be moved within a single folder
            if (selectedBins.Any() && selectedBins.Select(s => s.VolumeBinFolder).Distinct().Count() == 1)
            {
                e.CanExecute = true;

                foreach (AssignVolumeBin bin in selectedBins)
                {
                    if (bin.VolumeBinFolder != null && bin.VolumeBinFolder.SortedVolumeBins.Any())
                    {
                        if (bin == bin.VolumeBinFolder.SortedVolumeBins.First()) // Is first bin in folder
                        {
                            e.CanExecute = false; // Can't move
                            return;
                        }
                    }
                }

                return;
            }

            // Reached when no bins are selected, or when the selected bins span more than one
            // folder. In the second case no folders can be selected, because mixed selections were
            // rejected above, so the command is disabled.
            if (!selectedBinFolders.Any() || !Project.SortedAssignVolumeBinFolders.Any())
            {
                e.CanExecute = false;
                return;
            }

            if (selectedBinFolders.Contains(Project.SortedAssignVolumeBinFolders.First())) // Is first folder
            {
                e.CanExecute = false; // => Can't move
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Moves selected folders, or else selected bins, one place up. Folders take priority, and
        /// bins are handled only when no folder is selected.
        /// </summary>
        private void commandMoveUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedFolders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>();

            if (selectedFolders.Any())
            {
                // Sorted by ascending Position so the topmost item moves first into the slot above
                // it. For example, folders at positions 2 and 3 become 1 and 2 and keep their
                // relative order.
                var folders = selectedFolders.OrderBy(n => n.Position).ToArray();

                for (int loop = 0; loop < folders.Length; loop++)
                {
                    var folder = folders[loop];
                    // SortedAssignVolumeBinFolders is read again on each pass, so the check uses
                    // the order as it stands after earlier moves.
                    if (folder != Project.SortedAssignVolumeBinFolders.First())
                    {
                        Project.MoveAssignVolumeBinFolder(folder, true);
                    }
                }

                // selectedFolders is a deferred query over SelectedItems, so it is enumerated
                // again here, after the moves, to reselect the moved folders.
                MainWindow.TreeViewAssignVolumeBins.ReapplySelections(selectedFolders.ToList<object>());
                return;
            }

            var selectedBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();

            if (selectedBins.Any())
            {
                var bins = selectedBins.OrderBy(n => n.Position).ToArray();

                for (int loop = 0; loop < bins.Length; loop++)
                {
                    var bin = bins[loop];
                    // Each bin is checked against its own folder's current first bin, so a bin
                    // already at the top stays where it is.
                    if (bin != bin.VolumeBinFolder.SortedVolumeBins.First())
                    {
                        bin.VolumeBinFolder.MoveVolumeBinUp(bin);
                    }
                }

                MainWindow.TreeViewAssignVolumeBins.ReapplySelections(selectedBins.ToList<object>());
            }
        }

        /// <summary>
        /// Mirror of commandMoveUp_CanExecute, testing for the last bin in the folder or the
        /// project's last folder instead of the first.
        /// </summary>
        private void commandMoveDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) || Project == null)
            {
                e.CanExecute = false;
                return;
            }

            IEnumerable<AssignVolumeBin> selectedBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();
            var selectedBinFolders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>();

            // Bins and folders can't be moved together
            if (selectedBinFolders.Any() && selectedBins.Any())
            {
                e.CanExecute = false;
                return;
            }

            // Bins can only be moved within a single folder
            if (selectedBins.Any() && selectedBins.Select(s => s.VolumeBinFolder).Distinct().Count() == 1)
            {
                e.CanExecute = true;

                foreach (AssignVolumeBin bin in selectedBins)
                {
                    if (bin.VolumeBinFolder != null && bin.VolumeBinFolder.SortedVolumeBins.Any())
                    {
                        if (bin == bin.VolumeBinFolder.SortedVolumeBins.Last()) // Is last bin in folder
                        {
                            e.CanExecute = false;
                            return;
                        }
                    }
                }

                return;
            }

            if (!selectedBinFolders.Any() || !Project.SortedAssignVolumeBinFolders.Any())
            {
                e.CanExecute = false;
                return;
            }

            if (selectedBinFolders.Contains(Project.SortedAssignVolumeBinFolders.Last()))
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Moves selected folders, or else selected bins, one place down. Folders take priority
        /// over bins, as in commandMoveUp_Executed.
        /// </summary>
        private void commandMoveDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedFolders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>();

            if (selectedFolders.Any())
            {
                // Descending Position order moves the bottommost item first, which keeps a
                // selected block in order. OrderByDescending sorts all items when enumeration
                // starts, so Position changes made during the loop do not reorder it.
                foreach (AssignVolumeBinFolder folder in selectedFolders.OrderByDescending(n => n.Position))
                {
                    if (folder != Project.SortedAssignVolumeBinFolders.Last())
                    {
                        Project.MoveAssignVolumeBinFolder(folder, false);
                    }
                }

                MainWindow.TreeViewAssignVolumeBins.ReapplySelections(selectedFolders.ToList<object>());
                return;
            }

            var selectedBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();

            if (selectedBins.Any())
            {
                // Same descending order for bins. Each bin moves within its own folder, and a bin
                // already last in its folder is skipped.
                foreach (AssignVolumeBin bin in selectedBins.OrderByDescending(n => n.Position))
                {
                    if (bin != bin.VolumeBinFolder.SortedVolumeBins.Last())
                    {
                        bin.VolumeBinFolder.MoveVolumeBinDown(bin);
                    }
                }

                MainWindow.TreeViewAssignVolumeBins.ReapplySelections(selectedBins.ToList<object>());
            }
        }

        /// <summary>
        /// Enables Delete when the licence check passes, a project is loaded and something is
        /// selected.
        /// </summary>
        private void commandDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExec = false;

            if (CheckLicence() && Project != null && MainWindow.TreeViewAssignVolumeBins.SelectedItems.Count > 0)
            {
                IEnumerable<AssignVolumeBinFolder> selectedFolders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>();

                // Are there selected folders that have no bins or only compatible bins?
                // OR
                // Selected bins that are compatible with input to the project?
                if (selectedFolders.Any())
                {
                    canExec = selectedFolders.Any((AssignVolumeBinFolder f) => !f.VolumeBins.Any((AssignVolumeBin b) => b.IsInputDataCompatible == false));
                }
                else
                {
                    canExec = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>().Any(s => s.IsInputDataCompatible == true);
                }
            }

            e.CanExecute = canExec;
        }

        /// <summary>
        /// Handles bins first and then folders in the same call. Each part has its own
        /// confirmations, and a bin-only or folder-only selection simply skips the other part. Only
        /// input-compatible items without linked assign schemes are deleted. Items that remain are
        /// reselected where the code does so.
        /// </summary>
        private void commandDelete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Both lists are snapshots taken with ToList because DeselectAll below clears
            // SelectedItems, and the rest of the method still needs them.
            var selectedBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>().ToList();
            var selectedFolders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>().ToList();

            MessageBoxResult result;

            // Bins
            if (selectedBins.Count > 1)
            {
                // Confirm deletion
                result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinsWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                if (result == MessageBoxResult.Yes)
                {
                    // Seeds result with OK so that it stays non-Cancel when no linked compatible
                    // bin needs a warning.
                    result = MessageBoxResult.OK;

                    // Warn about each compatible bin that is linked to assign schemes
                    foreach (AssignVolumeBin bin in selectedBins.Where(b => b.IsInputDataCompatible && b.LinkedAssignSchemes.Any()))
                    {
                        result = MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextDeleteAssignVolumeBinLinkedWarning2") as string, bin.Name), Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                        // Cancel on any single warning stops the warnings and skips the whole
                        // multi-bin deletion.
                        if (result == MessageBoxResult.Cancel) { break; }
                    }

                    if (result != MessageBoxResult.Cancel)
                    {
                        // Group compatible bins that are not linked by folder and delete them
                        IEnumerable<IGrouping<AssignVolumeBinFolder, AssignVolumeBin>> q = selectedBins.Where(b => (b.IsInputDataCompatible && !b.LinkedAssignSchemes.Any())).GroupBy(b => b.VolumeBinFolder);
                        // Linked bins are collected here, whatever their compatibility, so that
                        // they can be reselected after the deletion.
                        List<AssignVolumeBin> linkedBins = selectedBins.Where(b => b.LinkedAssignSchemes.Any()).ToList();

                        int deleteCount = 0;
                        foreach (IGrouping<AssignVolumeBinFolder, AssignVolumeBin> v in q)
                        {
                            deleteCount += v.ToList().Count;
                        }

                        MainWindow.TreeViewAssignVolumeBins.DeselectAll();

                        foreach (IGrouping<AssignVolumeBinFolder, AssignVolumeBin> v in q)
                        {
                            v.Key.DeleteVolumeBins(v.ToList());
                        }

                        // Keep the bins that could not be deleted selected
                        if (deleteCount != selectedBins.Count)
                        {
                            MainWindow.TreeViewAssignVolumeBins.DeselectAll();
                            MainWindow.TreeViewAssignVolumeBins.ReapplySelections(linkedBins.Cast<object>().ToList());
                        }
                    }
                }
            }
            else if (selectedBins.Count == 1)
            {
                // A single incompatible bin gives null here and nothing happens. A linked
                // compatible bin produces a warning only and is not deleted.
                AssignVolumeBin bin = selectedBins.FirstOrDefault(b => b.IsInputDataCompatible == true);
                if (bin != null)
                {
                    if (bin.LinkedAssignSchemes.Any())
                    {
                        MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteAssignVolumeBinLinkedWarning1") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        // Confirm deletion
                        result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                        if (result == MessageBoxResult.Yes)
                        {
                            MainWindow.TreeViewAssignVolumeBins.DeselectAll();
                            bin.VolumeBinFolder.DeleteVolumeBins(new List<AssignVolumeBin>() { bin });
                        }
                    }
                }
            }

            // Folders
            if (selectedFolders.Count > 1)
            {
                // Ask for confirmation:
                result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinFoldersWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                // Declining this confirmation returns from the method. This affects folders only,
                // since bins were already handled above.
                if (result != MessageBoxResult.Yes) { return; }

                // Seeds result so that a selection with no linked folders passes the Cancel check
                // below.
                result = MessageBoxResult.OK;

                // Compatible folders that hold bins linked to assign schemes
                List<AssignVolumeBinFolder> linkedFolders = selectedFolders.Where(f => !f.VolumeBins.Any(s => s.IsInputDataCompatible == false) && f.VolumeBins.Any(s => s.LinkedAssignSchemes.Any())).ToList();

                foreach (AssignVolumeBinFolder folder in linkedFolders)
                {
                    result = MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextDeleteFolderAssignVolumeBinLinkedWarning") as string, folder.Name), Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Cancel) { break; }
                }

                // Cancel on any folder warning abandons all folder deletions.
                if (result == MessageBoxResult.Cancel) { return; }

                // Delete compatible folders with no linked bins
                foreach (AssignVolumeBinFolder folder in selectedFolders.Where(f => !f.VolumeBins.Any(s => s.IsInputDataCompatible == false || s.LinkedAssignSchemes.Any())))
                {
                    Project.DeleteAssignVolumeBinFolder(folder);
                }

                if (linkedFolders.Any())
                {
                    MainWindow.TreeViewAssignVolumeBins.DeselectAll();
                    MainWindow.TreeViewAssignVolumeBins.ReapplySelections(linkedFolders.Cast<object>().ToList());
                }
            }
            else if (selectedFolders.Count == 1)
            {
                // For the single-folder case, CanExecute only enables the command when this folder
                // has no incompatible bins, so the predicate matches it.
                AssignVolumeBinFolder folder = selectedFolders.FirstOrDefault((AssignVolumeBinFolder f) => !f.VolumeBins.Any((AssignVolumeBin b) => b.IsInputDataCompatible == false));

                // Confirm deletion
                result = MessageBox.Show(Application.Current.TryFindResource("msgboxtextDeleteVolumeBinFolderWarningFormat") as string, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                if (result != MessageBoxResult.Yes) { return; }

                // A folder containing any linked bin produces a warning and is left in place.
                if (folder.VolumeBins.Any(b => b.LinkedAssignSchemes.Any()))
                {
                    MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextDeleteFolderAssignVolumeBinLinkedWarning") as string, folder.Name), Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    Project.DeleteAssignVolumeBinFolder(folder);
                }
            }
        }

        /// <summary>
        /// Enabled whenever the application is licensed and a project is loaded, regardless of
        /// selection.
        /// </summary>
        private void commandNewFolder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project != null;
        }

        private void commandNewFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Project.AddNewAssignVolumeBinFolder();

            // If nothing was selected, selects the first root item of the tree, which need not be
            // the folder just added, so that selection-based commands have a target.
            if (MainWindow.TreeViewAssignVolumeBins.SelectedItems.Count == 0 && MainWindow.TreeViewAssignVolumeBins.Items.Count > 0)
            {
                MainWindow.TreeViewAssignVolumeBins.SelectedItems.Add(MainWindow.TreeViewAssignVolumeBins.Items.GetItemAt(0));
            }
        }

        /// <summary>
        /// Disabled when any folder is selected or when no bin is selected. The Move To menu
        /// button's IsEnabled is set to match, since the button is also set directly here. No
        /// licence or project check is made.
        /// </summary>
        private void commandMoveTo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>().Any())
            {
                e.CanExecute = false;
                ribbonMenuButtonMoveTo.IsEnabled = false;
                return;
            }

            // Require at least one volume bin selected
            IEnumerable<AssignVolumeBin> selectedVolumeBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();
            if (!selectedVolumeBins.Any())
            {
                e.CanExecute = false;
                ribbonMenuButtonMoveTo.IsEnabled = false;
                return;
            }

            e.CanExecute = true;
            ribbonMenuButtonMoveTo.IsEnabled = true;
        }

        private void commandMoveTo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<AssignVolumeBin> selectedVolumeBins = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();

            // The target folder comes from the command parameter. The as cast yields null when the
            // parameter is not an AssignVolumeBinFolder.
            AssignVolumeBinFolder volumeBinFolder = e.Parameter as AssignVolumeBinFolder;

            Project.MoveAssignVolumeBinsToFolder(selectedVolumeBins, volumeBinFolder);

            // The deferred bin query is enumerated again after the move to restore the selection
            // on the moved bins.
            MainWindow.TreeViewAssignVolumeBins.ReapplySelections(selectedVolumeBins.ToList<object>());
        }

        private void commandImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignIsPermitted();
        }

        /// <summary>
        /// User wants to Import Volume Bins From Another Project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandImport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A single project file is picked with a filter taken from application resources.
            // Cancelling ends the import before the import dialog opens.
            var dlg = new OpenFileDialog();

            // Set filter for file extension
            dlg.Multiselect = false;
            dlg.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string;

            bool? result = dlg.ShowDialog();

            if (result != true)
            {
                return;
            }

            // Create Dialog and pass folder details
            ImportAssignVolumeBinFromProjectDialog dialog = new ImportAssignVolumeBinFromProjectDialog();

            // The dialog receives the current folder's name, or the literal "None" when the pane
            // has no current folder, along with the chosen file path.
            dialog.CurrentAssignVolumeBinFolder = this.MainWindow.volumeStoreProjectPane.CurrentAssignVolumeBinFolder != null ? MainWindow.volumeStoreProjectPane.CurrentAssignVolumeBinFolder.Name : "None";
            dialog.ProjectFilename = dlg.FileName;

            // Open dialog
            dialog.Owner = MainWindow;
            dialog.ShowDialog();
        }

        private void commandExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignIsPermitted();
        }

        private void commandExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void commandAddVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignIsPermitted();
        }

        private void commandAddVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void commandCloneVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignVolumeBinInputCanExecute(false);
        }

        private void commandCloneVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Handle cloning of selected and compatible volume bins

            List<AssignVolumeBin> bins =
                MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>()
                    .Where(b => b.IsInputDataCompatible)
                    .ToList();

            var folders = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBinFolder>()
                .ToList();
            if (folders.Count > 0)
            {
                // Folders are cloned through the project. The argument order here is naming,
                // placement, ID suffix, which differs from the bin clone call below.
                Project.CloneAssignVolumeBinFolders(folders,
                    (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option,
                    (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option,
                    (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);
            }

            // Each bin is cloned into its own folder with naming, ID suffix, placement, ID
            // separator and a final true flag. This happens independently of any folder cloning
            // above, so a bin both selected on its own and inside a selected folder is cloned
            // twice.
            foreach (AssignVolumeBin bin in bins)
            {
                bin.VolumeBinFolder.CloneVolumeBin(bin,
                    (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option,
                    (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option,
                    (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option,
                    UserSettingsManager.UserOptions.ID_separator_option,
                    true);
            }
        }

        private void commandVolumeBinCalculator_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignVolumeBinInputCanExecute(true);
        }

        private void commandVolumeBinCalculator_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the first compatible selected bin is opened, even when several are selected.
            // The dialog is shown without its process button.
            AssignVolumeBin bin =
                MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>()
                    .FirstOrDefault(b => b.IsInputDataCompatible);
            if (bin != null)
            {
                AssignVolumeBinCalculatorDialog dialog = new AssignVolumeBinCalculatorDialog();
                dialog.ShowProcessButton = false;
                dialog.Owner = MainWindow;
                dialog.Project = MainWindow.Project;
                dialog.AssignVolumeBin = bin;
                dialog.ShowDialog();
            }
        }

        private void commandODVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires assign permission, at least one bin selected in the tree, and a
            // project-wide bin count other than zero. When Project is null the ?. comparison
            // becomes null != 0, which is true, so only the other two terms decide.
            e.CanExecute = CheckAssignIsPermitted() && this.MainWindow.Project?.SortedAssignVolumeBins.Count() != 0 && MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>().Count() >= 1;

            // The OD Volumes split button is enabled in step with the command.
            ButtonODVolumes.IsEnabled = e.CanExecute;
        }

        /// <summary>
        /// Opens an OD volume report tab for each selected bin that has volume sets, using the
        /// layout chosen in user settings.
        /// </summary>
        private void commandODVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<AssignVolumeBin> assignVolumeBins;

            // The folder-selection confirmation can cancel the whole report.
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            // All returns true for an empty selection, so having no selected bins also ends the
            // method here.
            if (MainWindow.volumeStoreProjectPane.SelectedAssignVolumeBins.All(v => v.VolumeSetsCount == 0))
            {
                // no trip matrices to show
                return;
            }

            assignVolumeBins = from v in MainWindow.volumeStoreProjectPane.SelectedAssignVolumeBins
                               where v.VolumeSetsCount > 0
                               select v;

            if (assignVolumeBins == null || assignVolumeBins.Count() <= 0)
            {
                return;
            }

            // Report MC classes selected by the user for report ID 601, the same ID passed to
            // ShowOrCreate below.
            IEnumerable<int> reportMCs = from mc in UserSettingsManager.Options_StandardReportMCs
                                         where mc.ReportID == 601 && mc.IsSelected
                                         select mc.MC_class;

            foreach (AssignVolumeBin assignVolumeBin in assignVolumeBins)
            {
                // Only volume sets flagged for the OD report are shown. When none are flagged, the
                // bin's first sorted volume set is used instead.
                IEnumerable<AssignVolumeSet> vs = from vsx in assignVolumeBin.VolumeSets
                                                  where vsx.IsSelectedForODReport
                                                  select vsx;

                if (vs.Count() == 0)
                {
                    vs = new List<AssignVolumeSet>() { assignVolumeBin.SortedVolumeSets.FirstOrDefault() };
                }

                // Keeps the report classes the bin actually includes, and always allows class 0.
                // For example, report classes {0,1,3} and bin classes {1,2} give {1,2,0};
                // intersecting that with {0,1,3} leaves {0,1}, sorted to [0,1].
                var reportMCsX = reportMCs.Intersect(assignVolumeBin.IncludedVolumeMCs.Select(mc => mc.MCClass).Union(new List<int>() { 0 })).OrderBy(m => m).ToList();

                // The first layout flag that is set chooses square, OD-column or DO-column form.
                // If no flag is set, no tab is opened for the bin.
                if (UserSettingsManager.UserSetting.Options_AssignBinODVolumes.IsSelected_SquareMatrix)
                {
                    // OD
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>((int)enumBaseSubcategories.Assign, 601, vs, Project, reportMCsX, enumSITripMatrixDialogTypes.ODMatrix);
                }
                else if (UserSettingsManager.UserSetting.Options_AssignBinODVolumes.IsSelected_ColumnMatrixOD)
                {
                    // ODVol Rows
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>((int)enumBaseSubcategories.Assign, 601, vs, Project, reportMCsX, enumSITripMatrixDialogTypes.ODColumns);
                }
                else if (UserSettingsManager.UserSetting.Options_AssignBinODVolumes.IsSelected_ColumnMatrixDO)
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>((int)enumBaseSubcategories.Assign, 601, vs, Project, reportMCsX, enumSITripMatrixDialogTypes.DOColumns);
                }
            }
        }

        /// <summary>
        /// Adds every bin of the folder passed as parameter to the pane's tree selection, keeping
        /// bins already selected.
        /// </summary>
        private void commandSelectAllAssignBinsInFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AssignVolumeBinFolder folder = e.Parameter as AssignVolumeBinFolder;

            if (folder == null)
            {
                return;
            }

            // Selected folders are cleared first so that the resulting selection holds bins only.
            if (MainWindow.volumeStoreProjectPane.SelectedAssignVolumeBinsFolders.Any())
            {
                MainWindow.volumeStoreProjectPane.treeviewAssignVolumeBinList.DeselectAll();
            }

            List<AssignVolumeBin> folderBins = folder.SortedVolumeBins.ToList();
            // Union removes duplicates. For example, bin X from another folder plus folder bins Y
            // and Z give X, Y, Z; if Y was already selected it appears once.
            List<object> selections = MainWindow.volumeStoreProjectPane.treeviewAssignVolumeBinList.SelectedItems.OfType<AssignVolumeBin>().ToList().Union(folderBins).Cast<object>().ToList();
            MainWindow.volumeStoreProjectPane.treeviewAssignVolumeBinList.ReapplySelections(selections);
        }

        private void commandSelectAllAssignBinsInFolder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a licence, a project with bins and a folder as the command parameter. The
            // check below also disables the command for an empty folder.
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project != null && Project.HasAssignVolumeBins && e.Parameter is AssignVolumeBinFolder;

            if (!e.CanExecute)
            {
                return;
            }

            AssignVolumeBinFolder folder = e.Parameter as AssignVolumeBinFolder;

            if (folder != null && !folder.HasVolumeBins)
            {
                e.CanExecute = false;
            }
        }

        private void commandCollapseAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while at least one folder is expanded, so the command greys out once
            // all folders are collapsed.
            e.CanExecute = Project != null && Project.SortedAssignVolumeBinFolders.Any(f => f.IsExpanded);
        }

        private void commandCollapseAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (AssignVolumeBinFolder folder in Project.SortedAssignVolumeBinFolders)
            {
                folder.IsExpanded = false;
            }

            // Focus returns to the tree so that keyboard navigation continues there after the
            // ribbon click.
            Keyboard.Focus(MainWindow.volumeStoreProjectPane.treeviewAssignVolumeBinList);
        }

        private void commandExpandAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while at least one folder is collapsed.
            e.CanExecute = Project != null && Project.SortedAssignVolumeBinFolders.Any(f => !f.IsExpanded);
        }

        private void commandExpandAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (AssignVolumeBinFolder folder in Project.SortedAssignVolumeBinFolders)
            {
                folder.IsExpanded = true;
            }

            Keyboard.Focus(MainWindow.volumeStoreProjectPane.treeviewAssignVolumeBinList);
        }

        /// <summary>
        /// The split button's drop-down is closed at once and an options dialog opens instead, for
        /// the first selected bin that has volume sets.
        /// </summary>
        private void ODVolumes_DropDownOpened(object sender, EventArgs e)
        {
            (sender as RibbonSplitButtonEx).IsDropDownOpen = false;

            AssignVolumeBin bin = MainWindow.volumeStoreProjectPane.SelectedAssignVolumeBins.FirstOrDefault();

            if (bin == null || bin.VolumeSetsCount <= 0)
            {
                return;
            }

            AssignVolumeBinODVolumesDialog dialog = new AssignVolumeBinODVolumesDialog();
            dialog.AssignVolumeBin = bin;
            dialog.Owner = MainWindow;
            dialog.ShowDialog();

            // When the dialog is accepted, open OD reports are reloaded and the execute handler is
            // called directly with null arguments. The handler does not read its arguments, and
            // this call bypasses CanExecute.
            if (dialog.DialogResult == true)
            {
                TabItemsManager.ReloadODVolumesReports();
                commandODVolumes_Executed(sender, null);
            }
        }

        /// <summary>
        /// Returns true unless two conditions hold: the user option to show the opening message is
        /// on and site volume bin folders are selected in the pane. In that case the prompt's
        /// answer is returned.
        /// </summary>
        private bool CheckAndConfirmFolderSelection()
        {
            switch (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message)
            {
                case true when (MainWindow.volumeStoreProjectPane.SelectedSiteVolumeBinsFolders.Any()):
                    return PromptFolderSelectedConfirmationMessage();
                default:
                    return true;
            }
        }
    }
}
