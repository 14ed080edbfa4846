/*
 * Wires the report commands of a ribbon tab into MainWindow and opens output report tabs for the
 * network sites selected in the network project pane. The constructor registers each static
 * RoutedCommand as a class-level binding on MainWindow, paired with this instance's CanExecute and
 * Executed handlers. CanExecute handlers set e.CanExecute from licence, project and selected-site
 * state, and a few also set a named button's IsEnabled. Each Executed handler, once
 * CheckAndConfirmFolderSelection returns true, reads the active tab group and passes
 * TabItemsManager.OpenReports a delegate that opens report tabs. Drop-down handlers show a modal
 * dialog and, on OK, call the matching Executed handler directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Ribbon
{
    #region Network Site Output Reports ribbon tab

    /// <summary>
    /// Interaction logic for "Network Site Output Reports" ribbon tab
    /// </summary>
    public partial class NetworkSiteOutputReportsRibbonTab : BaseSIRibbonTab
    {
        #region Constructor

        public NetworkSiteOutputReportsRibbonTab()
        {
            // InitializeComponent runs before the bindings are registered because several
            // CanExecute handlers assign IsEnabled on buttons named in the XAML, and those fields
            // are only set once the component has been initialized.
            InitializeComponent();
            CreateCommandBindings();
        }

        #endregion

        #region Command bindings

        /// <summary>
        /// The commands are static and owned by this class, so every instance of the tab and the
        /// class bindings registered on MainWindow refer to the same command objects; the string
        /// passed to each constructor is the command's name.
        /// </summary>
        public static RoutedCommand ApplicationOpenNetworkSiteUserReportCommand = new RoutedCommand("OpenNetworkSiteUserReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand DiagnosticReportCommand = new RoutedCommand("DiagnosticReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand DetailedOutputReportCommand = new RoutedCommand("DetailedOutputReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand IntersectionSummaryReportCommand = new RoutedCommand("IntersectionSummaryReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand MovementSummaryReportCommand = new RoutedCommand("MovementSummaryReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand LaneSummaryReportCommand = new RoutedCommand("LaneSummaryReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand QueueAnalysisReportCommand = new RoutedCommand("QueueAnalysisReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand LaneBlockagesReportCommand = new RoutedCommand("LaneBlockagesReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand LaneChangesReportCommand = new RoutedCommand("LaneChangesReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand PhasingSummaryReportCommand = new RoutedCommand("PhasingSummaryReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand TimingAnalysisReportCommand = new RoutedCommand("TimingAnalysisReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand CriticalMovementsReportCommand = new RoutedCommand("CriticalMovementsReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand MovementTimingReportCommand = new RoutedCommand("MovementTimingReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand SaturationFlowsReportCommand = new RoutedCommand("SaturationFlowsReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand SignalCoordinationReportCommand = new RoutedCommand("SignalCoordinationReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand MultipleSequenceAnalysisReportCommand = new RoutedCommand("MultipleSequenceAnalysisReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand RoundaboutAnalysisReportCommand = new RoutedCommand("RoundaboutAnalysisReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand RoundaboutMeteringReportCommand = new RoutedCommand("RoundaboutMeteringReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand SignControlAnalysisReportCommand = new RoutedCommand("SignControlAnalysisReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand PedestrianAnalysisReportCommand = new RoutedCommand("PedestrianAnalysisReport", typeof(NetworkSiteOutputReportsRibbonTab));
        public static RoutedCommand FuelEmissionsCostReportCommand = new RoutedCommand("FuelEmissionsCostReport", typeof(NetworkSiteOutputReportsRibbonTab));

        /// <summary>
        /// Bindings are registered on the MainWindow type rather than on this control, so the
        /// commands are handled once they route to a MainWindow, whichever element raised them.
        /// Each CommandBinding holds delegates to this instance's handler methods, so the handlers
        /// read this instance's Project and named buttons.
        /// </summary>
        private void CreateCommandBindings()
        {
            // Avoid multiple bindings in WPF if user toggles between projects
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ApplicationOpenNetworkSiteUserReportCommand, commandApplicationOpenNetworkSiteUserReport_Executed, commandApplicationOpenNetworkSiteUserReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(DiagnosticReportCommand, commandDiagnosticReport_Executed, commandDiagnosticReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(DetailedOutputReportCommand, commandDetailedOutputReport_Executed, commandDetailedOutputReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(IntersectionSummaryReportCommand, commandIntersectionSummaryReport_Executed, commandIntersectionSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementSummaryReportCommand, commandMovementSummaryReport_Executed, commandMovementSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneSummaryReportCommand, commandLaneSummaryReport_Executed, commandLaneSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(QueueAnalysisReportCommand, commandQueueAnalysisReport_Executed, commandQueueAnalysisReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneBlockagesReportCommand, commandLaneBlockagesReport_Executed, commandLaneBlockagesReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneChangesReportCommand, commandLaneChangesReport_Executed, commandLaneChangesReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(PhasingSummaryReportCommand, commandPhasingSummaryReport_Executed, commandPhasingSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(TimingAnalysisReportCommand, commandTimingAnalysisReport_Executed, commandTimingAnalysisReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(CriticalMovementsReportCommand, commandCriticalMovementsReport_Executed, commandCriticalMovementsReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementTimingReportCommand, commandMovementTimingReport_Executed, commandMovementTimingReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SaturationFlowsReportCommand, commandSaturationFlowsReport_Executed, commandSaturationFlowsReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SignalCoordinationReportCommand, commandSignalCoordinationReport_Executed, commandSignalCoordinationReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MultipleSequenceAnalysisReportCommand, commandMultipleSequenceAnalysisReport_Executed, commandMultipleSequenceAnalysisReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RoundaboutAnalysisReportCommand, commandRoundaboutAnalysisReport_Executed, commandRoundaboutAnalysisReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RoundaboutMeteringReportCommand, commandRoundaboutMeteringReport_Executed, commandRoundaboutMeteringReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(SignControlAnalysisReportCommand, commandSignControlAnalysisReport_Executed, commandSignControlAnalysisReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(PedestrianAnalysisReportCommand, commandPedestrianAnalysisReport_Executed, commandPedestrianAnalysisReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(FuelEmissionsCostReportCommand, commandFuelEmissionsCostReport_Executed, commandFuelEmissionsCostReport_CanExecute));
        }


        #endregion




        #region Utility methods

        /// <summary>
        /// Returns whether a report may proceed, prompting at most once. With the opening-message
        /// option off, or with no network-site folders selected, it returns true without prompting.
        /// Otherwise the selected folders are walked in order, the first one that triggers the
        /// prompt decides the result at once, and later folders are not examined.
        /// </summary>
        private bool CheckAndConfirmFolderSelection(bool isDetailedOutputReport = false)
        {
            // ToList takes a snapshot, so the selection is enumerated once and the same folders
            // are seen by the Any test and by the loop.
            var selectedFolders = MainWindow.NetworkProjectPane.SelectedNetworkSitesFolders.ToList();

            if (!UserSettingsManager.UserOptions.Show_all_output_reports_opening_message || !selectedFolders.Any())
            {
                return true;
            }

            foreach (var selectedFolder in selectedFolders)
            {
                // Only the first item of each folder is inspected; a folder that is empty, or
                // whose first item is not a NetworkSite, yields null here and is skipped. Example:
                // folders A (first site has a NetworkCCG) and B (first site has none) with
                // isDetailedOutputReport false pass over A and return the prompt's answer for B.
                var selectedNetworkSite = selectedFolder.Items.FirstOrDefault() as NetworkSite;

                if (selectedNetworkSite != null)
                {
                    // A folder whose first site has no NetworkCCG prompts whatever
                    // isDetailedOutputReport is.
                    if (selectedNetworkSite.NetworkCCG == null)
                    {
                        return PromptFolderSelectedConfirmationMessage();
                    }

                    // For the detailed output report the NetworkCCG test does not matter: any
                    // folder whose first item is a NetworkSite triggers the prompt.
                    if (isDetailedOutputReport)
                    {
                        return PromptFolderSelectedConfirmationMessage();
                    }
                }

            }

            // Reached when no folder triggered the prompt, for example when no folder starts with
            // a NetworkSite or, for non-detailed reports, every first site has a NetworkCCG.
            return true;
        }

        /// <summary>
        /// Network-folder variant: prompts whenever the opening-message option is on and any
        /// network folder is selected, with no per-item test, and otherwise returns true without
        /// prompting.
        /// </summary>
        private bool CheckAndConfirmNetworkFolderSelection()
        {
            if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message && 
                MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any())
            {
                return PromptFolderSelectedConfirmationMessage();
            }

            return true;
        }

        #endregion

        #region Command methods

        #region Network Summary output report

        /// <summary>
        /// Enables the user report command only for exactly one selected network that is
        /// output-compatible, has network output and whose site count passes ai.IsWithinSiteLimit,
        /// and only when at least one selected network site has an input-compatible Site and a
        /// non-null SiteOutputset.
        /// </summary>
        private void commandApplicationOpenNetworkSiteUserReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The && chain short-circuits left to right, so Project is tested for null before
            // HasNetworks is read, and the pattern variable network is only used after the
            // single-selection and type tests succeed; a null Site counts as incompatible through
            // ?? false.
            e.CanExecute = CheckLicence() && Project != null && Project.HasNetworks && 
                           MainWindow.NetworkProjectPane.SelectedNetworks.Count() == 1 && 
                           MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault() is Network network && 
                           network.IsOutputDataCompatible && 
                           network.HasNetworkOutput && 
                           ai.IsWithinSiteLimit(network.NetworkSites.Count, false) && 
                           MainWindow.NetworkProjectPane.SelectedNetworkSites.Any(ns => (ns.Site?.IsInputDataCompatible ?? false) && ns.SiteOutputset != null);
            // The button's IsEnabled is set directly as well as through e.CanExecute, so it
            // follows the command state each time WPF requeries this handler.
            ribbonButtonOpenNetworkSiteUserReport.IsEnabled = e.CanExecute;

        }
        /// <summary>
        /// Opens user-defined reports from the templates marked IsSelected. With none selected it
        /// shows the template dialog instead, whose OK path calls this method again, so the dialog
        /// keeps reappearing until templates are selected in the collection or the dialog is closed
        /// without OK.
        /// </summary>
        private void commandApplicationOpenNetworkSiteUserReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Sites are limited to those with a non-null, input-compatible Site; a null Site is
            // excluded through ?? false.
            var selectedNetworkSites = GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsInputDataCompatible ?? false);

            // Obtain any previously selected report settings for reuse here.
            var selectedTemplates = UserReportTemplateManager.Instance.DataContainer.SiteUserReportTemplateObservableCollection.Where(t => t.IsSelected);

            // selectedTemplates is a deferred LINQ query over the shared template collection, so
            // this Any test and the foreach inside the delegate each re-read the current
            // IsSelected flags rather than a stored list.
            if (!selectedTemplates.Any())
            {
                // The drop-down handler is reused with the ribbon button as sender; the event
                // arguments are passed as null and that handler does not read them.
                On_NetworkSiteUserReportDropDownOpen(ribbonButtonOpenNetworkSiteUserReport, null);
                return;
            }

            // The confirmation only runs once at least one template is selected; a false result
            // ends the command before any tab is created.
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            // The active tab group is read once here and captured by the delegate, so every tab
            // this command opens receives the same group value.
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(delegate
             {
                 foreach (var template in selectedTemplates)
                 {
                     // With several sites and UserReportCreationOption 0 a template gets one
                     // combined tab; otherwise it gets one tab per site. Example: 3 sites and 2
                     // templates, one with option 0 and one with option 1, give 1 + 3 = 4 tabs;
                     // with a single site every template gives exactly one tab.
                     if (selectedNetworkSites.Count() > 1 && template.UserReportCreationOption == 0)
                     {
                         // This overload receives Project but no single site, and the tab is then
                         // given the whole site collection before its header is updated and its
                         // report is created.
                         var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, 5, Project, -3, true, activeTabGroup);
                         reportTabItem.NetworkSites = selectedNetworkSites;
                         reportTabItem.UpdateHeader();
                         reportTabItem.CreateReport();
                     }
                     else
                     {
                         foreach (var selectedNetworkSite in selectedNetworkSites)
                         {
                             // The per-site overload also receives the site itself, and
                             // NetworkSites is narrowed to a one-element array so each tab covers
                             // only its own site.
                             var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, 5, selectedNetworkSite, Project, -3, activeTabGroup);
                             reportTabItem.NetworkSites = new[] { selectedNetworkSite };
                             reportTabItem.UpdateHeader();
                             reportTabItem.CreateReport();
                         }
                     }
                 }

             });

        }

        #endregion

        #region Diagnostic output report

        /// <summary>
        /// Same single-network gate as the user report command, except that a selected site's Site
        /// must be output-compatible, and neither network output nor a SiteOutputset is required.
        /// </summary>
        private void commandDiagnosticReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence() && 
                           Project != null && 
                           Project.HasNetworks && 
                           MainWindow.NetworkProjectPane.SelectedNetworks.Count() == 1 && 
                           MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault() is Network network &&
                           network.IsOutputDataCompatible && 
                           ai.IsWithinSiteLimit(network.NetworkSites.Count, false) &&
                           MainWindow.NetworkProjectPane.SelectedNetworkSites.Any(ns => ns.Site?.IsOutputDataCompatible ?? false);
        }

        private void commandDiagnosticReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the other handlers, the site list is not taken from
            // GetSelectedNetworkSitesForOutput but filtered here against each site's own Network.
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            // Each site needs a non-null, output-compatible Network whose site count passes
            // ai.IsWithinSiteLimit and whose NetworkType passes ai.IsAssignFeatureAvailable, plus
            // an output-compatible Site. The query is deferred, so these tests run when the
            // delegate's loop enumerates it.
            var networkSites = MainWindow.NetworkProjectPane.SelectedNetworkSites.Where(ns => ns.Network != null &&
                                                                                                   ns.Network.IsOutputDataCompatible && 
                                                                                                   ai.IsWithinSiteLimit(ns.Network.NetworkSites.Count, false) && 
                                                                                                   ai.IsAssignFeatureAvailable(ns.Network.NetworkType) &&
                                                                                                   (ns.Site?.IsOutputDataCompatible ?? false));

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(delegate
            {
                foreach (var ns in networkSites)
                {
                    // The StandardReportTabItem calls in this class pass identical arguments apart
                    // from the second number, which is 125 here.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 125, ns, Project, 0, -3, activeTabGroup);
                }
            });
        }

        #endregion

        #region Network Site Detailed output report

        private void commandDetailedOutputReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }

        /// <summary>
        /// Detailed output uses the shared site-output check with no extra predicate and opens a
        /// NetworkSiteDetailedOutputTabItem per site instead of a standard report tab.
        /// </summary>
        private void commandDetailedOutputReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Passing true makes the confirmation prompt for any selected folder whose first item
            // is a NetworkSite, not only for those lacking a NetworkCCG.
            if (CheckAndConfirmFolderSelection(true))
            {
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                TabItemsManager.OpenReports(delegate
                {
                    // GetSelectedNetworkSitesForOutput is called inside the delegate, so the site
                    // list reflects the selection at the time OpenReports runs the delegate.
                    foreach (var ns in GetSelectedNetworkSitesForOutput())
                    {
                        TabItemsManager.ShowOrCreate<NetworkSiteDetailedOutputTabItem>(ns, activeTabGroup);
                    }
                });
            }
        }

        #endregion

        #region Intersection summary report

        /// <summary>
        /// Pattern shared by the standard report handlers below: confirm the folder selection,
        /// capture the active tab group, then open one StandardReportTabItem per site returned by
        /// GetSelectedNetworkSitesForOutput. The handlers differ only in the site predicate and the
        /// number passed to ShowOrCreate.
        /// </summary>
        private void commandIntersectionSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput())
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 107, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        /// <summary>
        /// Also reached from the intersection summary drop-down after its dialog returns OK, since
        /// that handler calls the Executed method directly.
        /// </summary>
        private void commandIntersectionSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
            // Sets the named intersection summary button's IsEnabled directly, alongside
            // e.CanExecute.
            ButtonNetworkSiteOutputReportIntersectionSummary.IsEnabled = e.CanExecute;
        }

        #endregion

        #region Movement summary report

        /// <summary>
        /// Same steps as the intersection summary report with the number 103; the movement summary
        /// drop-down calls this directly after SiteMovementSummaryDialog returns OK.
        /// </summary>
        private void commandMovementSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput())
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 103, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandMovementSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
            ButtonNetworkSiteOutputReportMovementSummary.IsEnabled = e.CanExecute;
        }

        #endregion

        #region Lane summary report

        /// <summary>
        /// Lane summary, queue analysis, lane blockages and lane changes use no site predicate, so
        /// every site from GetSelectedNetworkSitesForOutput gets a tab; only the number passed to
        /// ShowOrCreate differs.
        /// </summary>
        private void commandLaneSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false)) 
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            
            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput())
                    {
                       TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 108, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        /// <summary>
        /// The CanExecute handlers for these four reports call the shared check without a predicate
        /// and set no button state themselves.
        /// </summary>
        private void commandLaneSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }

        #endregion

        #region Queue analysis report

        private void commandQueueAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false)) 
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                    {
                        foreach (var ns in GetSelectedNetworkSitesForOutput())
                        {
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 127, ns, Project, 0, -3, activeTabGroup);
                        }
                    });
        }

        private void commandQueueAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }

        #endregion

        #region Lane blockage report

        private void commandLaneBlockagesReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput())
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 119, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandLaneBlockagesReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }

        #endregion

        #region Lane changes report

        private void commandLaneChangesReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput())
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 120, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandLaneChangesReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }

        #endregion

        #region Phasing summary report

        /// <summary>
        /// The signal reports from here through signal coordination pass the same IsSignals
        /// predicate to CanExecute and to the site list, so a site whose Site is null or not
        /// signalised gets no tab.
        /// </summary>
        private void commandPhasingSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckAndConfirmFolderSelection(false))
            {
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                TabItemsManager.OpenReports(
                    delegate
                        {
                            // ?? false treats a missing Site as not signalised, so such sites are
                            // dropped rather than dereferenced.
                            foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignals ?? false))
                            {
                                TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 104, ns, Project, 0, -3, activeTabGroup);
                            }
                        });
            }
        }

        private void commandPhasingSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignals ?? false);
        }

        #endregion

        #region Timing analysis report

        private void commandTimingAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            
            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignals ?? false))
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 111, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandTimingAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignals ?? false);
        }

        #endregion

        #region Critical movements report

        private void commandCriticalMovementsReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            
            TabItemsManager.OpenReports(
                delegate
                     {
                        foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignals ?? false))
                        {
                           TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 113, ns, Project, 0, -3, activeTabGroup);
                        }
                     });
        }

        private void commandCriticalMovementsReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignals ?? false);
        }

        #endregion

        #region Movement timing report

        /// <summary>
        /// Opens the movement timing report for a signalised site only when movement class 0 is
        /// both selected in the user options for ReportID 112 and present in the site's
        /// IncludedMovementClassesWithAllMC.
        /// </summary>
        private void commandMovementTimingReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckAndConfirmFolderSelection(false))
            {
                // Deferred query over the user options; it is enumerated afresh for each site when
                // Intersect runs inside the delegate.
                var networkSitesMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 112 && mc.IsSelected).Select(mc => mc.MC_class);

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                TabItemsManager.OpenReports(
                    delegate
                    {
                        foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignals ?? false))
                        {
                            // ns.Site is non-null here because the predicate rejects null Sites.
                            // Intersect yields distinct values, so class 0 appears at most once
                            // and at most one tab opens per site. Example: selected classes {0, 2}
                            // and site classes {0, 1, 2} give {0, 2}; only the 0 iteration opens a
                            // tab.
                            var mcs = networkSitesMovementClasses.Intersect(from mc in ns.Site.IncludedMovementClassesWithAllMC select mc.MC_class);

                            foreach (var mc in mcs)
                            {
                                // Any other class in the intersection is iterated but opens
                                // nothing; if 0 is not selected or the site lacks it, the site
                                // gets no tab.
                                if (mc == 0)
                                {
                                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 112, ns, Project, 0, -3, activeTabGroup);
                                }
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Sets the named movement timing button's IsEnabled alongside the command state.
        /// </summary>
        private void commandMovementTimingReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignals ?? false);
            ButtonNetworkSiteOutputReportMovementTiming.IsEnabled = e.CanExecute;
        }

        #endregion

        #region Saturation flows report

        private void commandSaturationFlowsReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            
            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignals ?? false))
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 114, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandSaturationFlowsReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignals ?? false);
        }

        #endregion

        #region Signal coordination report

        private void commandSignalCoordinationReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignals ?? false))
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 115, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandSignalCoordinationReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignals ?? false);
        }

        #endregion

        #region Multiple sequence analysis report

        /// <summary>
        /// Adds to the signal test the need for at least one multi-sequence analysis in the site
        /// output; ns.Site is tested for null explicitly and &amp;&amp; stops before IsSignals is
        /// read when it is null.
        /// </summary>
        private void commandMultipleSequenceAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckAndConfirmFolderSelection(false))
            {
                // The filtered sites are requested before OpenReports is called, unlike most
                // handlers here, which call GetSelectedNetworkSitesForOutput inside the delegate.
                var networkSites = GetSelectedNetworkSitesForOutput(ns =>
                    ns.Site != null && ns.Site.IsSignals && ns.SiteOutputset.Output_multisequence_analyses.Any());

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                TabItemsManager.OpenReports(
                    delegate
                        {
                            foreach (var ns in networkSites)
                            {
                                TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 126, ns, Project, 0,
                                                                                    -3, activeTabGroup);
                            }
                        });
            }
        }

        /// <summary>
        /// Passes the same predicate as the Executed handler, so the enablement test and the tab
        /// opening look at the same kind of site.
        /// </summary>
        private void commandMultipleSequenceAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site != null && ns.Site.IsSignals && ns.SiteOutputset.Output_multisequence_analyses.Any());
        }

        #endregion

        #region Roundabout analysis report

        /// <summary>
        /// Roundabout analysis keeps only sites whose Site reports IsRoundabout; a null Site counts
        /// as false.
        /// </summary>
        private void commandRoundaboutAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            
            TabItemsManager.OpenReports(
                delegate
                {
                    foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsRoundabout ?? false))
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 117, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandRoundaboutAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsRoundabout ?? false);
        }

        #endregion

        #region Roundabout metering report

        private void commandRoundaboutMeteringReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                      // Metering narrows the test to IsRoundaboutMetered, so a roundabout site
                      // that is not metered gets no metering tab.
                      foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsRoundaboutMetered ?? false))
                      {
                          TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 121, ns, Project, 0, -3, activeTabGroup);
                      }
                });
        }

        private void commandRoundaboutMeteringReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsRoundaboutMetered ?? false);
        }

        #endregion

        #region Sign control analysis report

        /// <summary>
        /// Sign control analysis opens tabs only for sites whose Site reports IsSignControlled.
        /// </summary>
        private void commandSignControlAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckAndConfirmFolderSelection(false))
            {
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                
                TabItemsManager.OpenReports(
                    delegate
                    {
                        foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsSignControlled ?? false))
                        {
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 116, ns, Project, 0, -3, activeTabGroup);
                        }
                    });
            }
        }

        private void commandSignControlAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.IsSignControlled ?? false);
        }

        #endregion

        #region Pedestrian analysis report

        private void commandPedestrianAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection(false))
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(
                delegate
                {
                    // Only sites whose Site has HasRunningMovementPeds get a pedestrian report;
                    // the CanExecute handler below uses the same predicate.
                    foreach (var ns in GetSelectedNetworkSitesForOutput(ns => ns.Site?.HasRunningMovementPeds ?? false))
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 131, ns, Project, 0, -3, activeTabGroup);
                    }
                });
        }

        private void commandPedestrianAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.Site?.HasRunningMovementPeds ?? false);
        }

        #endregion

        #region Fuel/emissions/cost report

        /// <summary>
        /// The fuel, emissions and cost report uses no site predicate, so every site from
        /// GetSelectedNetworkSitesForOutput gets a tab with the number 132.
        /// </summary>
        private void commandFuelEmissionsCostReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckAndConfirmFolderSelection(false))
            {
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                TabItemsManager.OpenReports(
                    delegate
                    {
                        foreach (var ns in GetSelectedNetworkSitesForOutput())
                        {
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 132, ns, Project, 0, -3, activeTabGroup);
                        }
                    });
            }
        }

        private void commandFuelEmissionsCostReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }

        #endregion

        #endregion

        #region Event handlers

        /// <summary>
        /// Drop-down handler of a RibbonSplitButton: the drop-down is closed at once and
        /// SiteIntersectionSummaryDialog is shown modally in its place, given the Site of each
        /// output-eligible selected site.
        /// </summary>
        private void On_IntersectionSummaryReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedNetworkSites = GetSelectedNetworkSitesForOutput().Select(ns => ns.Site).ToList();

            var dialog = new SiteIntersectionSummaryDialog { Sites = selectedNetworkSites, Owner = MainWindow };
            dialog.ShowDialog();

            // DialogResult is a nullable bool; only an explicit true continues, so closing the
            // dialog any other way opens no report.
            if (dialog.DialogResult == true)
            {
                // The Executed handler is called directly with null arguments it never reads; this
                // skips the command's CanExecute check but still runs the folder confirmation.
                commandIntersectionSummaryReport_Executed(sender, null);
            }

        }

        /// <summary>
        /// Same flow as the intersection summary drop-down, using SiteMovementSummaryDialog and
        /// then the movement summary command.
        /// </summary>
        private void On_MovementSummaryReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedNetworkSites = GetSelectedNetworkSitesForOutput().Select(ns => ns.Site).ToList();

            var dialog = new SiteMovementSummaryDialog { Sites = selectedNetworkSites, Owner = MainWindow };
            dialog.ShowDialog();

            if (dialog.DialogResult == true)
            {
                commandMovementSummaryReport_Executed(sender, null);
            }
        }

        /// <summary>
        /// Closes the drop-down and shows the user report dialog for the input-compatible selected
        /// sites; the user report command also calls this when no template is selected.
        /// </summary>
        private void On_NetworkSiteUserReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var dialog = new NetworkSiteUserReportDialog
                             {
                                 NetworkSites = GetSelectedNetworkSitesForOutput(ns => ns.Site?.IsInputDataCompatible ?? false),
                                 Owner = MainWindow
                             };
            dialog.ShowDialog();

            // Any result other than true, including null when the dialog closes without one, ends
            // here without opening reports.
            if (dialog.DialogResult != true)
            {
                return;
            }

            // Re-entering the command reads the template selection again, so it opens the reports
            // if templates are now selected or reopens this dialog if none are.
            commandApplicationOpenNetworkSiteUserReport_Executed(sender, null);
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged to the same-named handler on MainWindow's
        /// network ribbon tab, so both tabs share one implementation.
        /// </summary>
        public void On_NetworkLayoutDropDownOpen(object sender, EventArgs e)
        {
            MainWindow.ribbonTabNetwork.On_NetworkLayoutDropDownOpen(sender, e);
        }

        #endregion
    }


    #endregion
}
