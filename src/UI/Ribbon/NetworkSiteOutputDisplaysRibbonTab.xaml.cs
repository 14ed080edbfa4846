/*
 * Ribbon tab that opens network-site output reports: ten routed commands are created once in the
 * static constructor and bound to the MainWindow class, and each Executed handler gathers the
 * selected network sites and the report options saved in UserSettingsManager. It then opens
 * StandardReportTabItem tabs through TabItemsManager.OpenReports, one per combination of site,
 * option and movement class. When a report has nothing selected, the handler opens the matching
 * options dialog through an On_…DropDownOpen method instead; that method re-invokes the same
 * handler once the user confirms with OK. Each CanExecute handler also copies its result onto the
 * ribbon button's IsEnabled. Before any tab opens, CheckAndConfirmFolderSelection may ask the user
 * to confirm the selected folders, and a refusal cancels the whole command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    ///   Interaction logic for NetworkSiteOutputDisplaysRibbonTab.xaml
    /// </summary>                                                 
    public partial class NetworkSiteOutputDisplaysRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// Routed commands for the report buttons; all are assigned in the static constructor and
        /// bound in CreateCommandBindings, so the ribbon and the bindings share these exact
        /// instances.
        /// </summary>
        public static RoutedCommand GraphsDisplayCommand;
        public static RoutedCommand VariableRunDisplayCommand;
        public static RoutedCommand LaneLOSDisplayCommand;
        public static RoutedCommand ApproachDisplaysCommand;
        public static RoutedCommand MovementDisplaysCommand;
        public static RoutedCommand LaneDisplaysCommand;
        /// <summary>
        /// The only UI command of the set, so it also carries the display text "Network Site
        /// Flows"; unlike the others it is readonly and can be assigned only in the static
        /// constructor.
        /// </summary>
        public static readonly RoutedUICommand NetworkSiteFlowsCommand;
        public static RoutedCommand LaneFlowsCommand;
        public static RoutedCommand MovementFlowsCommand;
        public static RoutedCommand LaneUtilisationCommand;

        /// <summary>
        /// Runs once before the first use of any static or instance member, so every command exists
        /// before CreateCommandBindings or the XAML-built tab refers to it.
        /// </summary>
        static NetworkSiteOutputDisplaysRibbonTab()
        {
            // The first argument is the command name and the owner type is this tab; the name is
            // not used for routing, only the object identity is.
            GraphsDisplayCommand = new RoutedCommand("GraphsDisplay", typeof(NetworkSiteOutputDisplaysRibbonTab));
            VariableRunDisplayCommand = new RoutedCommand("VariableRunDisplay", typeof(NetworkSiteOutputDisplaysRibbonTab));
            LaneLOSDisplayCommand = new RoutedCommand("LaneLOSDisplay", typeof(NetworkSiteOutputDisplaysRibbonTab));
            ApproachDisplaysCommand = new RoutedCommand("ApproachDisplays", typeof(NetworkSiteOutputDisplaysRibbonTab));
            MovementDisplaysCommand = new RoutedCommand("MovementDisplays", typeof(NetworkSiteOutputDisplaysRibbonTab));
            LaneDisplaysCommand = new RoutedCommand("LaneDisplays", typeof(NetworkSiteOutputDisplaysRibbonTab));

            NetworkSiteFlowsCommand = new RoutedUICommand("Network Site Flows", "NetworkSiteFlows", typeof(NetworkSiteOutputDisplaysRibbonTab));
            LaneFlowsCommand = new RoutedCommand("LaneFlowsReport", typeof(NetworkSiteOutputDisplaysRibbonTab));
            MovementFlowsCommand = new RoutedCommand("MovementFlowsReport", typeof(NetworkSiteOutputDisplaysRibbonTab));
            LaneUtilisationCommand = new RoutedCommand("LaneUtilisationDisplay", typeof(NetworkSiteOutputDisplaysRibbonTab));
        }

        /// <summary>
        /// InitializeComponent must run first so the named ribbon buttons used by the CanExecute
        /// handlers exist before any binding can call them.
        /// </summary>
        public NetworkSiteOutputDisplaysRibbonTab()
        {
            InitializeComponent();
            CreateCommandBindings();
        }

        /// <summary>
        /// Registers class-level bindings on MainWindow rather than on this tab, so a command
        /// routed from anywhere inside a MainWindow reaches these handlers even when this tab is
        /// not the source element.
        /// </summary>
        private void CreateCommandBindings()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(GraphsDisplayCommand, commandGraphsDisplay_Executed, commandGraphsDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(VariableRunDisplayCommand, commandVariableRunDisplay_Executed, commandVariableRunDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneLOSDisplayCommand, commandLaneLOSDisplay_Executed, commandLaneLOSDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ApproachDisplaysCommand, commandApproachDisplays_Executed, commandApproachDisplays_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementDisplaysCommand, commandMovementDisplays_Executed, commandMovementDisplays_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneDisplaysCommand, commandLaneDisplays_Executed, commandLaneDisplays_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(NetworkSiteFlowsCommand, commandNetworkSiteFlows_Executed, commandNetworkSiteFlows_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneFlowsCommand, commandLaneFlows_Executed, commandLaneFlows_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementFlowsCommand, commandMovementFlows_Executed, commandMovementFlows_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneUtilisationCommand, commandLaneUtilisation_Executed, commandLaneUtilisation_CanExecute));
        }



        /// <summary>
        /// Checks the selected folder and present a message to user confirming it
        /// </summary>
        private bool CheckAndConfirmNetworkFolderSelection()
        {
            // The prompt is governed by a user option; with the option off the method returns true
            // and the command proceeds without asking.
            if (AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.Show_all_output_reports_opening_message)
            {
                // Unlike CheckAndConfirmFolderSelection, this looks only at whether any network
                // folder is selected, not at the sites inside it.
                if (MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any())
                {
                    // The caller proceeds only when this returns true.
                    return PromptFolderSelectedConfirmationMessage();
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the selected folder and present a message to user confirming it
        /// </summary>
        private bool CheckAndConfirmFolderSelection(bool isSpecialReport = false)
        {
            // Materialised once so the selection cannot change between the Any test and the loop.
            var grps = MainWindow.NetworkProjectPane.SelectedNetworkSitesFolders.ToList();

            if (AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.Show_all_output_reports_opening_message)
            {
                // Returns true, meaning proceed, unless a prompt is shown; at most one prompt
                // appears, because the loop returns on the first group that triggers it.
                if (grps.Any())
                {
                    foreach (var grp in grps)
                    {
                        // Only the first item of each group is inspected; a group whose first item
                        // is not a NetworkSite is skipped without a prompt.
                        var ns = grp.Items.FirstOrDefault() as NetworkSite;
                        if (ns != null)
                        {
                            // A site with no NetworkCCG always triggers the prompt, whatever
                            // isSpecialReport is.
                            if (ns.NetworkCCG == null)
                            {
                                return PromptFolderSelectedConfirmationMessage();
                            }

                            // Special reports (Lane LOS and Network Site Flows) prompt for any
                            // group led by a NetworkSite. For example, with two groups whose first
                            // sites both have NetworkCCG set, false gives true with no prompt,
                            // while true prompts on the first group.
                            if (isSpecialReport)
                            {
                                return PromptFolderSelectedConfirmationMessage();
                            }
                        }
                    }
                }
            }
            return true;
        }


        #region Commands
        #region Network Site Report Commands

        /// <summary>
        /// Opens the graphs report for each selected site whose output was produced with analysis
        /// method 0, warning about each other site instead of failing the whole batch.
        /// </summary>
        private void commandGraphsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The predicate drops sites with analysis flag 1 before the loop; other non-zero flags
            // pass here and are reported one by one below.
            var networkSites = GetSelectedNetworkSitesForOutput(ns => ns.SiteOutputset.Analysis_method_flag != 1);

            // The site list is read before the confirmation, so the prompt cannot change which
            // sites are opened.
            if (!CheckAndConfirmFolderSelection())
                return;

            // open output display
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // The tab group is read before OpenReports and captured by the lambda, so every tab in
            // the batch lands in the group that was active when the command ran.
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in networkSites)
                {
                    if (networkSite.SiteOutputset?.Analysis_method_flag != 0)
                    {
                        // The resource key is built from the flag, e.g. flag 2 gives
                        // "reportNetworkGraphsException_2"; the resource is then formatted with
                        // the site name as argument {0}.
                        ShowWarningMessage(string.Format(this.TryFindResource("reportNetworkGraphsException_" + networkSite.SiteOutputset.Analysis_method_flag) as string, networkSite.Site.Name));
                        continue;
                    }

                    // Report 118, option 0 and -3 are passed through unchanged; the same site,
                    // project and tab group arguments recur in every report call in this class.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        5,
                        118,
                        networkSite,
                        Project,
                        0,
                        -3,
                        activeTabGroup);
                }
            });
        }

        /// <summary>
        /// Uses the same filter as the Executed handler, so the button is enabled only when at
        /// least one site would pass the first selection step.
        /// </summary>
        private void commandGraphsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.SiteOutputset.Analysis_method_flag != 1);
        }

        private void commandVariableRunDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same pre-filter as the graphs report: analysis flag 1 sites are excluded up front.
            var networkSites = GetSelectedNetworkSitesForOutput(ns => ns.SiteOutputset.Analysis_method_flag != 1);

            if (!CheckAndConfirmFolderSelection())
                return;

            // open output reports
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in networkSites)
                {
                    // Checks the network-level analysis flag first; values 0 and 1 pass, and a
                    // null NetworkOutput makes the lifted comparison false, so such a site also
                    // passes this check.
                    if (networkSite.Network.NetworkOutput?.Analysis_method_flag > 1)
                    {
                        // error
                        ShowWarningMessage(string.Format(this.TryFindResource("reportNetworkVariableRunException_" + networkSite.Network.NetworkOutput.Analysis_method_flag) as string, networkSite.Site.Name));
                        continue;
                    }
                    // The site-level flag must then be exactly 0. Both checks share the key
                    // prefix, so network flag 2 and site flag 2 show the same message.
                    if (networkSite.SiteOutputset?.Analysis_method_flag != 0)
                    {
                        ShowWarningMessage(string.Format(this.TryFindResource("reportNetworkVariableRunException_" + networkSite.SiteOutputset.Analysis_method_flag) as string, networkSite.Site.Name));
                        continue;
                    }

                    // Report 122, otherwise the same arguments as the graphs report.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            5,
                            122,
                            networkSite,
                            Project,
                            0,
                            -3,
                            activeTabGroup);
                }
            });
        }

        private void commandVariableRunDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute(ns => ns.SiteOutputset.Analysis_method_flag != 1);
        }

        private void commandLaneLOSDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No predicate, so every selected site is considered; no analysis-flag check is made
            // in the loop either.
            var networkSites = GetSelectedNetworkSitesForOutput();

            // true marks this as a special report, so with the option on any group led by a
            // NetworkSite causes the prompt.
            if (!CheckAndConfirmFolderSelection(true))
                return;

            // open output reports
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in networkSites)
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        5,
                        110,
                        networkSite,
                        Project,
                        0,
                        -3,
                        activeTabGroup);
                }
            });
        }

        private void commandLaneLOSDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
        }
        #endregion

        #region Site Output Display Commands and Event Handlers

        #region ApproachDisplays

        private void commandApproachDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Lazy query: it is re-evaluated on every enumeration, so the Any test and the loop in
            // OpenReports both read the settings as they stand at that moment.
            var displays = AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_ApproachDisplays_visible.Where(s => s.IsSelected_Site);
            var networkSites = GetSelectedNetworkSitesForOutput();

            // With nothing selected, the options dialog is shown instead; if the user confirms,
            // that dialog path calls this handler again, which re-reads the selection.
            if (!displays.Any())
            {
                On_ApproachDisplayDropDownOpen(this.ButtonSiteOutputDisplayApproachDisplays, null);
                return;
            }

            if (!CheckAndConfirmFolderSelection(false))
                return;

            // open output reports
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in networkSites)
                {
                    foreach (var display in displays)
                    {
                        // Option id is 13000 plus the display id, e.g. display 4 becomes 13004;
                        // one tab opens per site per selected display.
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            5,
                            130,
                            networkSite,
                            Project,
                            13000 + display.ApproachDisplay_id,
                            0,
                            activeTabGroup);
                    }
                }
            });
        }

        private void commandApproachDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only if site output can be shown and at least one approach display is
            // visible in the settings; being selected is not required, because Execute opens the
            // dialog in that case.
            e.CanExecute = CheckNetworkSiteOutputCanExecute() && AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_ApproachDisplays_visible.Any();
            // Mirrors the command state onto the split button so its drop-down part is disabled
            // too.
            ButtonSiteOutputDisplayApproachDisplays.IsEnabled = e.CanExecute;
        }
        #endregion

        #region MovementDisplays

        private void commandMovementDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<int> selectedMovementClasses;
            IEnumerable<AlroVex.SI.UI.UserSettings.Options_MovementDisplay> displays;
            IEnumerable<NetworkSite> SelectedSites;

            displays = AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_MovementDisplays_visible.Where(s => s.IsSelected_Site);
            // Movement classes chosen for report 105; class 0 is treated separately in the version
            // checks below.
            selectedMovementClasses = AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 105 && mc.IsSelected).Select(mc => mc.MC_class);

            // Either missing displays or missing movement classes sends the user to the same
            // dialog and cancels this run.
            if (!displays.Any())
            {
                On_MovementDisplayDropDownOpen(ButtonSiteOutputDisplayMovementDisplays, null);
                return;
            }

            if (!selectedMovementClasses.Any())
            {
                On_MovementDisplayDropDownOpen(ButtonSiteOutputDisplayMovementDisplays, null);
                return;
            }

            // The same enumerable is used for the version checks and the report loop.
            SelectedSites = GetSelectedNetworkSitesForOutput();

            // The version checks apply only when class 0 is not selected; with 0 selected none of
            // these warnings appear.
            if (!selectedMovementClasses.Contains(0))
            {
                if (SelectedSites.Count() == 1)
                {
                    var generatedByVersion = SelectedSites.FirstOrDefault().SiteOutputset.GeneratedByVersion;
                    // The version prefix is the first three characters, or the whole string if
                    // shorter, e.g. "9.0.5" gives "9.0" and "9" stays "9". A single "9.0" site
                    // stops the command after the warning.
                    if ((generatedByVersion.Length >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion) == "9.0")
                    {
                        showWarningMessage((this.TryFindResource("msgboxtextOutputDataVersion") as string) + SelectedSites.FirstOrDefault().SiteOutputset.GeneratedByVersion + "\n" + (this.TryFindResource("msgboxtextOutputVersionReprocessWarning3"))?.ToString());
                        return;
                    }
                }
                else if (SelectedSites.Count() > 1)
                {
                    // With several sites, the command stops only if every one is "9.0", and the
                    // version shown is the first site's.
                    if (SelectedSites.All(s => (s.SiteOutputset.GeneratedByVersion.Length >= 3 ? s.SiteOutputset.GeneratedByVersion.Substring(0, 3) : s.SiteOutputset.GeneratedByVersion) == "9.0"))
                    {
                        showWarningMessage((this.TryFindResource("msgboxtextOutputDataVersion") as string) + SelectedSites.FirstOrDefault().SiteOutputset.GeneratedByVersion + "\n" + (this.TryFindResource("msgboxtextOutputVersionReprocessWarning3"))?.ToString());
                        return;
                    }

                    // If only some sites are "9.0", the warning is shown but the command
                    // continues; those sites are filtered per movement class in the loop below. A
                    // missing resource becomes empty text in the concatenation.
                    if (SelectedSites.Any(s => (s.SiteOutputset.GeneratedByVersion.Length >= 3 ? s.SiteOutputset.GeneratedByVersion.Substring(0, 3) : s.SiteOutputset.GeneratedByVersion) == "9.0"))
                    {
                        showWarningMessage((this.TryFindResource("msgboxtextOutputDataVersion4") as String) + "\n" + (this.TryFindResource("msgboxtextOutputVersionReprocessWarning2"))?.ToString());
                    }
                }
            }

            if (!CheckAndConfirmFolderSelection(false))
                return;

            // open output reports
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in SelectedSites)
                {
                    // The site's included classes, intersected below with the selected ones, so a
                    // site only gets tabs for classes it actually has; Intersect also removes
                    // duplicates.
                    var siteMovementClasses = networkSite.Site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class);
                    var generatedByVersion = networkSite.SiteOutputset.GeneratedByVersion;
                    var version = generatedByVersion.Length >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;

                    foreach (var mc in selectedMovementClasses.Intersect(siteMovementClasses))
                    {
                        foreach (var display in displays)
                        {
                            // Display 32 is opened only for signalised sites.
                            if (display.MovementDisplay_id == 32 && !networkSite.Site.IsSignals)
                                continue;

                            // For "9.0" output without an assignment scheme, only class 0 is
                            // opened; other classes are skipped silently, which matches the
                            // partial warning above.
                            if (mc != 0 && version == "9.0" && networkSite.Network.AssignScheme == null)
                                continue;

                            // Option id is 10500 plus the display id, e.g. display 32 becomes
                            // 10532; the movement class is passed as the last numeric argument.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                                    5,
                                    105,
                                    networkSite,
                                    Project,
                                    10500 + display.MovementDisplay_id,
                                    mc,
                                    activeTabGroup);
                        }
                    }
                }
            });
        }

        private void commandMovementDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same enabling rule as the approach displays: output available and at least one
            // visible movement display.
            e.CanExecute = CheckNetworkSiteOutputCanExecute() && AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_MovementDisplays_visible.Any();
            ButtonSiteOutputDisplayMovementDisplays.IsEnabled = e.CanExecute;
        }
        #endregion

        #region LaneDisplays
        private void commandLaneDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Lazy query, re-read on each enumeration like the approach display list.
            var displays = AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_LaneDisplays_visible.Where(s => s.IsSelected_Site);

            if (!displays.Any())
            {
                On_LaneDisplayDropDownOpen(ButtonSiteOutputDisplayLaneDisplays, null);
                return;
            }

            // Sites are read only after the display check, so the early return skips this call.
            var networkSites = GetSelectedNetworkSitesForOutput();

            if (!CheckAndConfirmFolderSelection(false))
                return;

            // open output
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in networkSites)
                {
                    foreach (var display in displays)
                    {
                        // As in the movement displays, display 32 is limited to signalised sites.
                        if (display.LaneDisplay_id == 32 && !networkSite.Site.IsSignals)
                            continue;

                        // Option id is 10600 plus the display id, e.g. 5 becomes 10605.
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            5,
                            106,
                            networkSite,
                            Project,
                            10600 + display.LaneDisplay_id,
                            -3,
                            activeTabGroup);
                    }
                }
            });
        }
        

        private void commandLaneDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute() && AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_LaneDisplays_visible.Any();
            ButtonSiteOutputDisplayLaneDisplays.IsEnabled = e.CanExecute;
        }
        #endregion

        #region NetworkSite Flows report
        private void commandNetworkSiteFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Options picked in the network site flows dialog; each one becomes its own tab per
            // site.
            var selectedOptions = AlroVex.SI.UI.Classes.UserSettingsManager.SortedNetworkSiteFlowsDisplayOptions.Where(s => s.IsSelected);

            if (selectedOptions == null || !selectedOptions.Any())
            {
                On_NetworkSiteFlowsDropDownOpen(ribbonButtonNetworkSiteFlows, null);
                return;
            }

            {
                // Treated as a special report, so the confirmation covers any group led by a
                // NetworkSite.
                if (!CheckAndConfirmFolderSelection(true))
                    return;
            }

            var SelectedSites = GetSelectedNetworkSitesForOutput();

            // open output
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in SelectedSites)
                {
                    foreach (var option in selectedOptions)
                    {
                        // Option 4 is opened only for roundabout sites.
                        if (option.Option == 4 && !networkSite.Site.IsRoundabout)
                            continue;

                        // Option id is 10200 plus the option, e.g. 4 becomes 10204.
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            5,
                            102,
                            networkSite,
                            Project,
                            10200 + option.Option,
                            0,
                            activeTabGroup);
                    }
                }
            });
        }

        private void commandNetworkSiteFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
            ribbonButtonNetworkSiteFlows.IsEnabled = e.CanExecute;
        }

        #endregion
        #region LaneFlows report
        private void commandLaneFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Materialised so the class check and the report loop see the same sites.
            var selectedNetworkSites = GetSelectedNetworkSitesForOutput().ToList();

            // Movement classes chosen for report 128.
            var selectedMovementClasses = AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc =>
                mc.ReportID == 128 && mc.IsSelected).Select(mc => mc.MC_class);

            // Union of the classes included at any selected site, without duplicates.
            var selectedMovementClassesForSites = selectedNetworkSites.SelectMany(ns =>
                                       ns.Site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct();

            // The dialog opens only when no selected class exists at any site. A site sharing no
            // class with the selection still gets no tab in the loop below.
            if (!selectedMovementClasses.Intersect(selectedMovementClassesForSites).Any())
            {
                On_LaneFlowsDropDownOpen(ButtonSiteOutputDisplayLaneFlows, null);
                return;
            }

            if (!CheckAndConfirmFolderSelection(false))
                return;

            // open output
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in selectedNetworkSites)
                {
                    foreach (var mc in selectedMovementClasses.Intersect(networkSite.Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class)))
                    {
                        // Single fixed option 12801; tabs vary only by site and movement class.
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                            5,
                            128,
                            networkSite,
                            Project,
                            12801,
                            mc,
                            activeTabGroup);
                    }
                }
            });
        }

        private void commandLaneFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
            ButtonSiteOutputDisplayLaneFlows.IsEnabled = e.CanExecute;
        }
        #endregion

        #region LaneUtilisation report
        private void commandLaneUtilisation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedNetworkSites = GetSelectedNetworkSitesForOutput().ToList();

            // With no sites, the handler returns without any dialog or message, unlike the other
            // reports.
            if (selectedNetworkSites == null || !selectedNetworkSites.Any())
            {
                return;
            }

            if (!CheckAndConfirmFolderSelection(false))
                return;

            // open output
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in selectedNetworkSites)
                {

                    // One tab per site, with fixed option 13301 and class 0.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                        5,
                        133,
                        networkSite,
                        Project,
                        13301,
                        0,
                        activeTabGroup);
                }
            });
        }

        private void commandLaneUtilisation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
            ButtonSiteOutputDisplayLaneUtilisation.IsEnabled = e.CanExecute;
        }
        #endregion

        #region MovementFlows report
        private void commandMovementFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedNetworkSites = GetSelectedNetworkSitesForOutput().ToList();

            // Movement classes chosen for report 129, separate from the lane flows selection.
            var selectedMovementClasses = AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc =>
                mc.ReportID == 129 && mc.IsSelected).Select(mc => mc.MC_class);

            var selectedOptions = AlroVex.SI.UI.Classes.UserSettingsManager.SortedNetworkSiteMovementFlowDisplayOptions.Where(s => s.IsSelected);

            var selectedMovementClassesForSites = selectedNetworkSites.SelectMany(ns =>
                                       ns.Site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct();

            // Both a display option and a movement class present at some site are required; either
            // gap opens the same dialog.
            if (!selectedOptions.Any())
            {
                On_MovementFlowsDropDownOpen(ButtonSiteOutputDisplayMovementFlows, null);
                return;
            }

            if (!selectedMovementClasses.Intersect(selectedMovementClassesForSites).Any())
            {
                On_MovementFlowsDropDownOpen(ButtonSiteOutputDisplayMovementFlows, null);
                return;
            }

            if (!CheckAndConfirmFolderSelection(false))
                return;

            // open output
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var networkSite in selectedNetworkSites)
                {
                    // Tabs opened equal sites × shared classes × options; e.g. 2 sites each
                    // sharing 2 classes with 3 options opens 12 tabs.
                    foreach (var mc in selectedMovementClasses.Intersect(networkSite.Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class)))
                    {
                        foreach (var option in selectedOptions)
                        {
                            // Option id is 12900 plus the option, e.g. 1 becomes 12901.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                                5,
                                129,
                                networkSite,
                                Project,
                                12900 + option.Option,
                                mc,
                                activeTabGroup);
                        }
                    }
                }
            });
        }

        private void commandMovementFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkSiteOutputCanExecute();
            ButtonSiteOutputDisplayMovementFlows.IsEnabled = e.CanExecute;
        }
        #endregion
        #endregion Site Output Display Commands and Event Handlers
        #endregion Commands
        
        /// <summary>
        /// Shows a modal warning with an OK button, titled from the
        /// msgboxtextMovementDisplayWarningCaption resource; used by the movement display version
        /// checks.
        /// </summary>
        private void showWarningMessage(string msg)
        {
            MessageBox.Show(msg, this.TryFindResource("msgboxtextMovementDisplayWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        
        /// <summary>
        /// 'Network Layout' - in the Network tab
        /// </summary>
        private void On_NetworkLayoutDropDownOpen(object sender, EventArgs e)
        {
            // Forwards to the network ribbon tab so both tabs offer the same layout drop-down
            // behaviour.
            MainWindow.ribbonTabNetwork.On_NetworkLayoutDropDownOpen(sender, e);
        }

        /// <summary>
        /// Replaces the split button's drop-down with a modal dialog; sender must be a
        /// RibbonSplitButton, which it is when called from the ribbon or from
        /// commandApproachDisplays_Executed.
        /// </summary>
        private void On_ApproachDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            // The dialog receives the plain sites behind the selected network sites.
            var networkSites = GetSelectedNetworkSitesForOutput().ToList();

            var sites = from ns in networkSites
                        select ns.Site;

            var w = new AlroVex.SI.UI.Windows.SiteApproachDisplaysDialog
            {
                Sites = sites.ToList(),
                Owner = MainWindow
            };
            // DialogResult is null on close and false on cancel; both leave the settings unused
            // and open nothing.
            w.ShowDialog();
            if (w.DialogResult != true)
            {
                return;
            }


            // Re-runs the command with null arguments, which works because the Executed handlers
            // never read e; the handler re-reads the saved selection.
            commandApproachDisplays_Executed(sender, null);
        }

        private void On_MovementDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var networkSites = GetSelectedNetworkSitesForOutput().ToList();

            var sites = from ns in networkSites
                        select ns.Site;

            // Same pattern as the approach display dialog: close the drop-down, show the dialog
            // for the selected sites, rerun on OK.
            var w = new SiteMovementDisplaysDialog()
            {
                Sites = sites.ToList(),
                Owner = MainWindow
            };
            w.ShowDialog();


            if (w.DialogResult != true)
            {
                return;
            }


            // On OK, reruns the movement display command, including its version checks.
            commandMovementDisplays_Executed(sender, null);
        }

        private void On_LaneDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var networkSites = GetSelectedNetworkSitesForOutput().ToList();

            var sites = from ns in networkSites
                        select ns.Site;

            // Shown with the selected sites; on OK the lane display command runs again.
            var w = new AlroVex.SI.UI.Windows.SiteLaneDisplaysDialog()
            {
                Sites = sites.ToList(),
                Owner = MainWindow
            };

            w.ShowDialog();

            if (w.DialogResult != true)
            {
                return;
            }

            commandLaneDisplays_Executed(sender, null);
        }


        private void On_MovementFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var networkSites = GetSelectedNetworkSitesForOutput().ToList();

            var sites = from ns in networkSites
                        select ns.Site;

            // Movement flows dialog for the selected sites; on OK the movement flows command runs
            // again.
            var w = new AlroVex.SI.UI.Windows.NetworkWindows.NetworkSiteMovementFlowsDialog
            {
                Sites = sites.ToList(),
                Owner = MainWindow
            };
            w.ShowDialog();
            if (w.DialogResult != true)
            {
                return;
            }


            commandMovementFlows_Executed(sender, null);
        }

        private void On_NetworkSiteFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            // Unlike the other dialogs, this one receives no sites, only the owner window.
            var w = new AlroVex.SI.UI.Windows.NetworkWindows.NetworkSiteFlowsOutputDialog
            {
                Owner = MainWindow
            };
            w.ShowDialog();
            if (w.DialogResult != true)
            {
                return;
            }

            // On OK, reruns the network site flows command, which re-reads the selected options.
            commandNetworkSiteFlows_Executed(sender, null);
        }

        private void On_LaneFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var networkSites = GetSelectedNetworkSitesForOutput().ToList();

            var sites = from ns in networkSites
                        select ns.Site;

            // Lane flows dialog for the selected sites; on OK the lane flows command re-checks the
            // class intersection.
            var w = new AlroVex.SI.UI.Windows.SiteLaneFlowsDialog()
            {
                Sites = sites.ToList(),
                Owner = MainWindow
            };
            w.ShowDialog();
            if (w.DialogResult != true)
            {
                return;
            }

            commandLaneFlows_Executed(sender, null);
        }



    }

}
