/*
 * Declares the ribbon's static routed commands and wires each one, through class-level command
 * bindings on the main window type, to Executed and CanExecute handlers on this tab instance. A
 * command takes its target either from the command parameter (a Site, the string "0" for network
 * sites, or null for the current selection), and each handler branches on that. Processing
 * handlers set the application status to Processing before handing sites to the processing engine.
 * Layout handlers open report tabs inside TabItemsManager.OpenReports and turn any exception into
 * a warning box. The CanExecute for processing also enables or disables the matching split button
 * on the selected ribbon tab.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TabItems;


namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for SiteSetupRibbonTab.xaml
    /// This is the button bar above the Site tab visibile when a Site is displayed
    /// 
    /// </summary>
    public partial class SiteSetupRibbonTab : Controls.BaseSIRibbonTab
    {
        //Note that the commands are static. They are defined once in the class, not once per instance of the class

        public static RoutedCommand SiteProcessCommand = new RoutedCommand();

        /// <summary>
        /// Bound to F10 in CreateCommandBindings; its handler processes the project's
        /// input-compatible sites.
        /// </summary>
        public static RoutedCommand ProjectProcessAllSitesCommand = new RoutedCommand();

        /// <summary>
        /// Shares commandSiteLayout_Executed with SiteLayoutCommand, so the two differ only in the
        /// CanExecute check used to enable them.
        /// </summary>
        public static RoutedCommand SiteLayoutSpecialCommand = new RoutedCommand();

        /// <summary>
        /// Registered on two window types, so this is the one command here whose bindings also
        /// exist outside MainWindow.
        /// </summary>
        public static RoutedCommand SiteLayoutCommand = new RoutedCommand();

        public static RoutedCommand SiteMapViewCommand = new RoutedCommand();

        public static RoutedCommand SiteNewCommand = new RoutedCommand();

        public static RoutedCommand ApplicationSelectTemplateCommand = new RoutedCommand();

        public static RoutedCommand SiteCloneCommand = new RoutedCommand();

        public static RoutedCommand SiteConvertCommand = new RoutedCommand();

        public static RoutedCommand ProjectImportFromProjectCommand = new RoutedCommand();

        public static RoutedCommand ProjectExportToProjectCommand = new RoutedCommand();

        public static RoutedCommand ProjectMoveSiteUpCommand = new RoutedCommand();

        public static RoutedCommand ProjectMoveSiteDownCommand = new RoutedCommand();

        public static RoutedCommand SiteDeleteCommand = new RoutedCommand();

        public static RoutedCommand SiteFolderNewCommand = new RoutedCommand();

        public static RoutedCommand SiteInputReportCommand = new RoutedCommand();

        public static RoutedCommand SiteMovementIDsCommand = new RoutedCommand();

        public static RoutedCommand SitePhaseSequenceCommand = new RoutedCommand();

        public static RoutedCommand SiteInputVolumesCommand = new RoutedCommand();

        public static RoutedCommand SiteMoveToCommand = new RoutedCommand();

        public static RoutedCommand SelectAllSitesInFolderCommand = new RoutedCommand();

        /// <summary>
        /// InitializeComponent runs first so the XAML-defined children, such as the Process split
        /// button, exist before any CanExecute query can look for them.
        /// </summary>
        public SiteSetupRibbonTab()
        {
            InitializeComponent();

            CreateCommandBindings();
        }

        /// <summary>
        ///  Configure the event handlers for menu items
        /// </summary>
        private void CreateCommandBindings()
        {
            // Class bindings attach to the MainWindow type rather than to this control, so a
            // command raised anywhere inside a MainWindow routes up and reaches these handlers
            // even when this tab is not the selected one; the handlers still run as methods of the
            // tab instance that registered them.
            CommandManager.RegisterClassCommandBinding(
                  typeof(Windows.MainWindow),
                  new CommandBinding(SiteProcessCommand, commandSiteProcess_Executed, commandSiteProcess_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(ProjectProcessAllSitesCommand, commandProjectProcessAllSites_Executed, commandProjectProcessAllSites_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteLayoutCommand, commandSiteLayout_Executed, commandSiteLayout_CanExecute));

            // Same layout handlers on a second window type, so the command also works when it is
            // raised from that window's element tree.
            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MimeviaMapsWindow),
                new CommandBinding(SiteLayoutCommand, commandSiteLayout_Executed, commandSiteLayout_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteNewCommand, commandSiteNew_Executed, commandSiteNew_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(ApplicationSelectTemplateCommand, commandApplicationSelectTemplate_Executed, commandApplicationSelectTemplate_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteCloneCommand, commandSiteClone_Executed, commandSiteClone_CanExecute));

            CommandManager.RegisterClassCommandBinding(
               typeof(Windows.MainWindow),
               new CommandBinding(SiteConvertCommand, commandSiteConvert_Executed, commandSiteConvert_CanExecute));

            CommandManager.RegisterClassCommandBinding(
              typeof(Windows.MainWindow),
              new CommandBinding(ProjectImportFromProjectCommand, commandProjectImportFromProject_Executed, commandProjectImportFromProject_CanExecute));

            CommandManager.RegisterClassCommandBinding(
               typeof(Windows.MainWindow),
               new CommandBinding(ProjectExportToProjectCommand, commandProjectExportToProject_Executed, commandProjectExportToProject_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(ProjectMoveSiteUpCommand, commandProjectMoveSiteUp_Executed, commandProjectMoveSiteUp_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(ProjectMoveSiteDownCommand, commandProjectMoveSiteDown_Executed, commandProjectMoveSiteDown_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteDeleteCommand, commandSiteDelete_Executed, commandSiteDelete_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteFolderNewCommand, commandSiteFolderNew_Executed, commandSiteFolderNew_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteInputReportCommand, commandSiteInputReport_Executed, commandSiteInputReport_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteMovementIDsCommand, commandSiteMovementIDs_Executed, commandSiteMovementIDs_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SitePhaseSequenceCommand, commandSitePhaseSequence_Executed, commandSitePhaseSequence_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteInputVolumesCommand, commandSiteInputVolumes_Executed, commandSiteInputVolumes_CanExecute));

            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteMoveToCommand, commandSiteMoveTo_Executed, commandSiteMoveTo_CanExecute));

            // Reuses the layout Executed handler; only commandSiteLayoutSpecial_CanExecute is
            // specific to this command.
            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SiteLayoutSpecialCommand, commandSiteLayout_Executed, commandSiteLayoutSpecial_CanExecute));


            CommandManager.RegisterClassCommandBinding(
                typeof(Windows.MainWindow),
                new CommandBinding(SelectAllSitesInFolderCommand, commandSelectAllSitesInFolder_Executed, commandSelectAllSitesInFolder_CanExecute));

            // Add keyboard bindings to command
            SiteProcessCommand.InputGestures.Add(new KeyGesture(Key.F9));
            // Gestures go on the static commands themselves, so F9 and F10 fire wherever a binding
            // for them is reached.
            ProjectProcessAllSitesCommand.InputGestures.Add(new KeyGesture(Key.F10));

        }


        /// <summary>
        /// With a parameter, processes just that site; without one, processes the current
        /// selection, picking the single-site or multi-site engine call by how many sites are
        /// selected.
        /// </summary>
        private void commandSiteProcess_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // A non-null parameter that is not a Site makes the 'as' cast give null, so nothing is
            // processed and the method returns without falling back to the selection.
            if (e.Parameter != null)
            {
                var site = e.Parameter as SI.Data.Site;

                if (site != null && site.IsInputDataCompatible)
                {
                    // Status is set before the engine call so the window already shows Processing
                    // while the site is handed over.
                    MainWindow.ApplicationStatus = (int)AlroVex.SI.Resources.enumApplicationStatus.Processing;
                    MainWindow.ProcessingEngine.ProcessSite(MainWindow, site);
                }
                return;
            }

            // Are we trying to process selected sites?
            IEnumerable<SI.Data.Site> selSites = GetSelectedSitesForInput();

            // With an empty selection nothing runs and the application status is left unchanged.
            if (selSites.Any())
            {
                MainWindow.ApplicationStatus = (int)AlroVex.SI.Resources.enumApplicationStatus.Processing;

                // More than one site selected
                if (selSites.Skip(1).Any())
                {
                    MainWindow.ProcessingEngine.ProcessProjectAllSites(MainWindow, selSites);
                }
                else
                {
                    MainWindow.ProcessingEngine.ProcessSite(MainWindow, selSites.FirstOrDefault());
                }
            }
        }


        /// <summary>
        /// A null parameter uses the selection-based check; a Site parameter needs a licence and
        /// compatible input data; any other parameter type leaves CanExecute at its default of
        /// false.
        /// </summary>
        private void commandSiteProcess_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter == null)
            {
                e.CanExecute = CheckSiteCanExecute();
            }
            else if (e.Parameter is SI.Data.Site site)
            {
                e.CanExecute = CheckLicence() && site.IsInputDataCompatible;
            }

            // Enable or disable the Process split button to match
            if (MainWindow.SelectedRibbonTab is Controls.BaseSIRibbonTab ribbonTab &&
                ribbonTab.FindChild<Controls.RibbonSplitButtonEx>("SiteProcessSplitButton") is Controls.RibbonSplitButtonEx splitButton)
            {
                splitButton.IsEnabled = e.CanExecute;
            }
        }

        private void commandProjectProcessAllSites_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
        
                // Takes the window from Application.Current instead of the inherited MainWindow
                // property and casts it to MainWindow.
                var win = (Windows.MainWindow) Application.Current.MainWindow;
                win.ApplicationStatus = (int)AlroVex.SI.Resources.enumApplicationStatus.Processing;
                // Sites without compatible input data are left out without any message; the
                // CanExecute check only ensures that at least one such site exists.
                win.ProcessingEngine.ProcessProjectAllSites(win, win.Project.SortedSites.Where(s => s.IsInputDataCompatible));

            }

        private void commandProjectProcessAllSites_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
           // Project is tested for null before AllSites is read; the command is enabled only when
           // at least one site in the project is input-compatible.
           e.CanExecute = CheckLicence() && Project != null && Project.AllSites.Any(s => s.IsInputDataCompatible);
        }

        /// <summary>
        /// Handles three parameter cases: null for the selected sites, a Site for that one site,
        /// and the string "0" for sites selected in the network tree.
        /// </summary>
        private void commandSiteLayout_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Read once before any tab is opened, so every report created in the loops below goes
            // into the same tab group.
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            if (e.Parameter == null)
            {
                try
                {
                    if (CheckAndConfirmFolderSelection())
                    {
                        // Only input-compatible selected sites get a layout report; the lambda
                        // runs inside OpenReports, so an exception raised while creating tabs is
                        // caught by the handler below.
                        TabItemsManager.OpenReports(() => { foreach (var site in GetSelectedSitesForInput(s => s.IsInputDataCompatible)) TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 101, site, Project, 0, -3, activeTabGroup); });
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(Application.Current.MainWindow, "The Site Layout picture could not be drawn.  For Site Layout, check all data in the Lane Geometry input dialog.", Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else if (e.Parameter is SI.Data.Site site)
            {
                // An incompatible site parameter opens nothing and shows no message.
                if (site.IsInputDataCompatible)
                {
                    try
                    {
                        TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 101, site, Project, 0, -3, activeTabGroup));
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Application.Current.MainWindow, "The Site Layout picture could not be drawn.  For Site Layout, check all data in the Lane Geometry input dialog.", Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            else if (e.Parameter.Equals("0"))
            {
                // Are we trying to do site layouts for selected sites (a network site)?
                var selNSites = MainWindow.TreeViewNetworkSites.SelectedItems.OfType<SI.Data.NetworkSite>().Where(ns => ns.Site?.IsInputDataCompatible == true).ToList();

                try
                {
                    if (CheckAndConfirmNetworkSiteFolderSelection())
                    {
                        TabItemsManager.OpenReports(() => { foreach (var nSite in selNSites) TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 101, nSite, Project, 0, -3, activeTabGroup); });
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(Application.Current.MainWindow, "The Site Layout picture could not be drawn.  For Site Layout, check all data in the Lane Geometry input dialog.", Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// A Site parameter needs only a licence here because the Executed handler itself skips
        /// incompatible sites; null and "0" parameters both fall through to the selection-based
        /// check.
        /// </summary>
        private void commandSiteLayout_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is SI.Data.Site)
            {
                e.CanExecute = CheckLicence();
                return;
            }

            e.CanExecute = CheckSiteCanExecute();
        }

    }
}
