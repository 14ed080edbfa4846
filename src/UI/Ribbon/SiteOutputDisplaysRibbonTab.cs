/*
 * Opens site output report tabs from the ribbon by wiring ten routed commands to MainWindow as
 * class-level bindings, each with an Executed and a CanExecute handler on this tab. CanExecute
 * handlers ask CheckSiteOutputCanExecute, and the split-button ones also copy the answer onto
 * their button. The Executed handlers read the user's display and movement class choices from
 * UserSettingsManager. Several of them open the matching selection dialog instead of reports when
 * nothing usable is chosen. Each confirms with CheckAndConfirmFolderSelection, then passes
 * TabItemsManager.OpenReports a callback that calls ShowOrCreate for each site, class and display.
 * The dropdown handlers show a modal dialog and, on OK, run the same Executed handler again with
 * null arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Windows.Controls.Ribbon;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
	/// <summary>
	/// Interaction logic for SiteOutputDisplaysRibbonTab.xaml
	/// </summary>
	public partial class SiteOutputDisplaysRibbonTab : BaseSIRibbonTab
    {
        #region Library command definitions



        //Intersection Output "Graphs" display
        public static RoutedCommand GraphsDisplayCommand = new RoutedCommand("GraphsDisplay", typeof(SiteOutputDisplaysRibbonTab));

        //Intersection Output "Variable Run" display
        public static RoutedCommand VariableRunDisplayCommand = new RoutedCommand("VariableRunDisplay", typeof(SiteOutputDisplaysRibbonTab));


        //Intersection Output "LaneLOS" display
        public static RoutedCommand  LaneLOSDisplayCommand= new RoutedCommand("LaneLOSDisplay", typeof(SiteOutputDisplaysRibbonTab));


        //Intersection Output "ApproachDisplays" report
        public static RoutedCommand  ApproachDisplaysCommand= new RoutedCommand("ApproachDisplays", typeof(SiteOutputDisplaysRibbonTab));

        //Intersection Output "MovementDisplays" report
        public static RoutedCommand MovementDisplaysCommand = new RoutedCommand("MovementDisplays", typeof(SiteOutputDisplaysRibbonTab));


        //Intersection Output "LaneDisplays" report
        public static RoutedCommand LaneDisplaysCommand = new RoutedCommand("LaneDisplays", typeof(SiteOutputDisplaysRibbonTab));


        //Intersection Output "DemanFlows" report
        public static RoutedCommand DemandFlowsCommand = new RoutedCommand("DemandFlowsReport", typeof(SiteOutputDisplaysRibbonTab));


        //Intersection Output "LaneFlows" report
        public static RoutedCommand LaneFlowsCommand = new RoutedCommand("LaneFlowsReport", typeof(SiteOutputDisplaysRibbonTab));


        //Intersection Output "LaneUtilisation" report
        public static RoutedCommand LaneUtilisationCommand = new RoutedCommand("LaneUtilisationDisplay", typeof(SiteOutputDisplaysRibbonTab));
       

        //Intersection Output "MovementFlows" report
        public static RoutedCommand MovementFlowsCommand = new RoutedCommand("MovementFlowsReport", typeof(SiteOutputDisplaysRibbonTab));



        #endregion

        /// <summary>
        /// Builds the ribbon tab from its XAML and registers its command bindings. The tab must be
        /// constructed before any of the static commands can do anything, because the bindings are
        /// created here and not in a static constructor.
        /// </summary>
        public SiteOutputDisplaysRibbonTab()
		{
            // Runs first so the named split buttons exist before any binding is registered, since
            // the CanExecute handlers write to those buttons.
            this.InitializeComponent();
            // Each call registers a further class binding on MainWindow whose handlers belong to
            // this instance.
            this.CreateCommandBindings();
        }

        /// <summary>
        /// Registers each of the ten commands as a class command binding on MainWindow rather than
        /// on this tab. The command can then be executed from anywhere within a MainWindow, and the
        /// handlers of this tab instance still run.
        /// </summary>
        private void CreateCommandBindings()
        {
            // Graphs and Variable Run pass a site predicate to their checks, while the other eight
            // commands pass null.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(GraphsDisplayCommand, this.commandGraphsDisplay_Executed, this.commandGraphsDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(VariableRunDisplayCommand, this.commandVariableRunDisplay_Executed, this.commandVariableRunDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneLOSDisplayCommand, this.commandLaneLOSDisplay_Executed, this.commandLaneLOSDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ApproachDisplaysCommand, this.commandApproachDisplays_Executed, this.commandApproachDisplays_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementDisplaysCommand, this.commandMovementDisplays_Executed, this.commandMovementDisplays_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneDisplaysCommand, this.commandLaneDisplays_Executed, this.commandLaneDisplays_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(DemandFlowsCommand, this.commandDemandFlows_Executed, this.commandDemandFlows_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneFlowsCommand, this.commandLaneFlows_Executed, this.commandLaneFlows_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneUtilisationCommand, this.commandLaneUtilisation_Executed, this.commandLaneUtilisation_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementFlowsCommand, this.commandMovementFlows_Executed, this.commandMovementFlows_CanExecute));


        }

        /// <summary>
        /// Returns true when no site folders are selected or when the opening message option is
        /// off. Otherwise it returns whatever the confirmation prompt returns. Every Executed
        /// handler calls it before opening any tab, so a false result means no report opens.
        /// </summary>
        bool CheckAndConfirmFolderSelection()
        {
            //Check whether folders are selected and, if so, ask for confirmation
            if (MainWindow.SiteProjectPane.SelectedSiteFolders.Any())
            {
                // With folders selected but the option off, control falls through to the final
                // true and no prompt is shown.
                if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message)
                {
                    // The user's answer to the prompt becomes the result, so declining it stops
                    // the caller.
                    return PromptFolderSelectedConfirmationMessage();
                }
            }
            // Reached when nothing is in SelectedSiteFolders or the message option is off.
            return true;
        }




        #region Intersection output display methods


        //Intersection Output "Display" methods

        //Site Output "Graphs" display
        private void commandGraphsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Returns before any site lookup or tab creation when the folder confirmation is
            // declined.
            if (!CheckAndConfirmFolderSelection())
                return;

            // The predicate keeps sites that have a most recent output set whose
            // Analysis_method_flag is not 1. A site with flag 2 passes here and is handled in the
            // loop below.
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(s => (s.Outputset_Mostrecent != null && s.Outputset_Mostrecent.Analysis_method_flag != 1)); // Exclude sites without analysis outputs, not saved


            // Read once before the callback so every tab opened in this batch gets the same group,
            // whatever becomes active while the reports open.
            TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // The callback runs the per-site loop. A site that gets a warning is skipped with
            // continue, so the remaining sites still open.
            TabItemsManager.OpenReports(() =>
            {
                foreach (var site in SelectedSites)
                {
                    // After the predicate above, only flag values other than 0 and 1 reach the
                    // warning branch. Only flag 0 opens a graph tab.
                    if (site.Outputset_Mostrecent == null || site.Outputset_Mostrecent.Analysis_method_flag != 0)
                    {
                        // The resource key is built from the flag. For example, flag 2 gives
                        // "reportGraphsException_2", and the resulting caption is then formatted
                        // with the site name as argument {0}.
                        string caption = TryFindResource("reportGraphsException_" + site.Outputset_Mostrecent.Analysis_method_flag.ToString()) as string;
                        ShowWarningMessage(string.Format(caption, site.Name));
                        continue;
                    }

                    // Opens or reveals one tab per remaining site in the captured group, passing
                    // the site itself rather than the whole selection.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 118, site, Project, 0, -3, activeTabGroup);
                }
            }
            );
        }

        /// <summary>
        /// Uses the same predicate as the Executed handler, so the command is enabled under the
        /// same rule that filters the sites it will process.
        /// </summary>
        private void commandGraphsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => (s.Outputset_Mostrecent != null && s.Outputset_Mostrecent.Analysis_method_flag != 1));
        }


        //Site Output "Variable Run" display
        private void commandVariableRunDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Mirrors the Graphs handler step for step and differs only in its exception resource
            // prefix and the report number passed to ShowOrCreate.
            if (!CheckAndConfirmFolderSelection())
                return;

            // Same filter as Graphs: a most recent output set must exist and its
            // Analysis_method_flag must not be 1.
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(s => (s.Outputset_Mostrecent != null && s.Outputset_Mostrecent.Analysis_method_flag != 1)); // Exclude sites without analysis outputs, not saved

            TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() =>
            {
                foreach (var site in SelectedSites)
                {
                    // Only flag 0 opens a Variable Run tab. Other flags get a warning keyed
                    // "reportVariableRunException_" plus the flag, and that site is skipped.
                    if (site.Outputset_Mostrecent == null || site.Outputset_Mostrecent.Analysis_method_flag != 0)
                    {
                        string caption = TryFindResource("reportVariableRunException_" + site.Outputset_Mostrecent.Analysis_method_flag.ToString()) as string;
                        ShowWarningMessage(string.Format(caption, site.Name));
                        continue;
                    }

                    // One tab per site with flag 0, placed in the group captured before the
                    // callback.
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 122, site, Project, 0, -3, activeTabGroup);
                }
            }
            );
        }

        /// <summary>
        /// Same predicate as the Executed handler, so enablement and the site filter agree.
        /// </summary>
        private void commandVariableRunDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => (s.Outputset_Mostrecent != null && s.Outputset_Mostrecent.Analysis_method_flag != 1));
        }



        //Site Output "LaneLOS" display
        private void commandLaneLOSDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Everything in this handler happens only when the folder confirmation passes.
            if (CheckAndConfirmFolderSelection())
            {
                //Get sites selection
                IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

                // Unlike most handlers here, it makes one ShowOrCreate call with the whole
                // selection instead of looping per site, and it passes no tab group.
                TabItemsManager.OpenReports(() =>
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 110, SelectedSites, Project, 0, -3);
                }
                );
            }
        }

        /// <summary>
        /// Passes no predicate, so enablement depends only on CheckSiteOutputCanExecute's handling
        /// of null.
        /// </summary>
        private void commandLaneLOSDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null);
        }



        //Site Output "ApproachDisplays" re[ort
        private void commandApproachDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get approach displays selection
            var displays = UserSettingsManager.SortedOptions_ApproachDisplays_visible.Where(s => s.IsSelected_Site);

            //Check there are approach displays selected
            if (!displays.Any())
            {
                // With no approach display ticked, the selection dialog opens instead. On OK it
                // calls this handler again, which then rebuilds the displays query from the
                // updated settings.
                On_ApproachDisplayDropDownOpen(ButtonSiteOutputDisplayApproachDisplays, null);
                return;
            }

            // Checked only after a display selection exists, so the folder prompt never shows when
            // the handler would just open the dialog.
            if (!CheckAndConfirmFolderSelection())
                return;

            //Get sites selection
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

            // Captured before the callback so all approach tabs land in the same group.
            TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            // Opens one tab per site and selected display pair. With 2 sites and 3 displays, that
            // is 6 ShowOrCreate calls. The fifth argument is 13000 plus the display id, so id 5
            // gives 13005.
            TabItemsManager.OpenReports(() =>
            {
                foreach (var site in SelectedSites)
                    foreach (var display in displays)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 130, site, Project, 13000 + display.ApproachDisplay_id, 0, activeTabGroup);
            }
           );



        }

        /// <summary>
        /// Requires at least one visible approach display option, not a ticked one. A visible but
        /// unticked set therefore leaves the button enabled so the dialog can be reached.
        /// </summary>
        private void commandApproachDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null)
                && UserSettingsManager.SortedOptions_ApproachDisplays_visible.Any();

            // Keeps the split button's IsEnabled equal to the command result.
            ButtonSiteOutputDisplayApproachDisplays.IsEnabled = e.CanExecute;
        }






        //Site Output "MovementDisplays" report
        private void commandMovementDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get movement displays selection
            var displays = UserSettingsManager.SortedOptions_MovementDisplays_visible.Where(s => s.IsSelected_Site);

            //Get sites selection
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

            //Get movement class selections
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 105 ? mc.IsSelected : false).Select(mc => mc.MC_class);

            //Process sites selection for movement classes available for display
            var siteMovementClasses = SelectedSites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct();

            //Check there are movement displays selected
            if (!displays.Any())
            {
                // The displays and class queries are deferred LINQ queries, so each Any, Contains
                // or foreach below reads the settings as they stand at that moment. After a
                // dialog, the re-run handler sees the new choices.
                On_MovementDisplayDropDownOpen(ButtonSiteOutputDisplayMovementDisplays, null);
                return;
            }

            //Check selected movement classes are available for the selected sites
            if (!selectedMovementClasses.Intersect(siteMovementClasses).Any())
            {
                // Opens the dialog when none of the ticked movement classes for report 105 exists
                // in any selected site. For example, ticking only class 2 when no site includes
                // class 2 gives an empty intersection.
                On_MovementDisplayDropDownOpen(ButtonSiteOutputDisplayMovementDisplays, null);
                return;
            }

            // Runs after both selection checks, so the folder prompt appears only when tabs could
            // actually open.
            if (!CheckAndConfirmFolderSelection())
                return;

            //Check selected site output (or sites) version 9.0 when movement class 0 is not selected
            if (!selectedMovementClasses.Contains(0))
            {
                // The version checks apply only when class 0 is not among the selections. With
                // class 0 ticked, 9.0 outputs still open their class 0 tabs below.
                if (SelectedSites.Count() == 1)
                {
                    // The first three characters of GeneratedByVersion are compared with "9.0".
                    // For example, "9.0.4" gives "9.0", while a string shorter than three
                    // characters, such as "9", is compared whole and does not match.
                    string sV9Exception = SelectedSites.FirstOrDefault().Outputset_Mostrecent.GeneratedByVersion;
                    if ((sV9Exception.Length >= 3 ? sV9Exception.Substring(0, 3) : sV9Exception) == "9.0")
                    {
                        // With a single 9.0 site, the warning ends the handler and no tab opens.
                        showWarningMessage((TryFindResource("msgboxtextOutputDataVersion") as string) + sV9Exception + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning"));
                        return;
                    }
                }
                else if (SelectedSites.Count() > 1)
                {
                    // With several sites, all being 9.0 and only some being 9.0 get different
                    // messages. Neither case returns, so the non-9.0 sites still open and the loop
                    // below skips the non-zero classes of 9.0 sites.
                    if (SelectedSites.All(s => (s.Outputset_Mostrecent.GeneratedByVersion.Length >= 3 ? s.Outputset_Mostrecent.GeneratedByVersion.Substring(0, 3) : s.Outputset_Mostrecent.GeneratedByVersion) == "9.0"))
                        showWarningMessage((TryFindResource("msgboxtextOutputDataVersion3") as string) + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning2"));
                    else if (SelectedSites.Any(s => (s.Outputset_Mostrecent.GeneratedByVersion.Length >= 3 ? s.Outputset_Mostrecent.GeneratedByVersion.Substring(0, 3) : s.Outputset_Mostrecent.GeneratedByVersion) == "9.0"))
                        showWarningMessage((TryFindResource("msgboxtextOutputDataVersion2") as string) + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning2"));
                }
            }

            // Captured before the callback so every movement display tab goes into the same group.
            TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() =>
            {
                foreach (var site in SelectedSites)
                {
                    // Uses the same three-character prefix rule as the warnings above to detect
                    // 9.0 output.
                    string version = site.Outputset_Mostrecent.GeneratedByVersion.Length >= 3 ? site.Outputset_Mostrecent.GeneratedByVersion.Substring(0, 3) : site.Outputset_Mostrecent.GeneratedByVersion;

                    // Only classes that are both ticked and included in this site are iterated. A
                    // ticked class missing from one site is silently skipped for that site but can
                    // still open for another.
                    foreach (var mc in selectedMovementClasses.Intersect(site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class)))
                        foreach (var display in displays)
                        {
                            //Movement display 32 is shown for signalised sites only
                            if (display.MovementDisplay_id == 32 && !site.IsSignals)
                                continue;

                            //Only movement class 0 is displayed for version 9.0 outputs
                            if (mc != 0 && version == "9.0")
                                continue;

                            // The fifth argument is 10500 plus the display id, for example id 7
                            // gives 10507, and the movement class goes alongside it. Each site,
                            // class and display triple that survives both skips gets one tab.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 105, site, Project, 10500 + display.MovementDisplay_id, mc, activeTabGroup);
                        }
                }

            }
           );


        }

        /// <summary>
        /// Like the approach version, it requires only visible options, so the dropdown stays
        /// usable when none are ticked.
        /// </summary>
        private void commandMovementDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null)
                && UserSettingsManager.SortedOptions_MovementDisplays_visible.Any();

            // Mirrors the command result onto the split button.
            ButtonSiteOutputDisplayMovementDisplays.IsEnabled = e.CanExecute;
        }





        //Site Output "LaneDisplays" report
        private void commandLaneDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get lane displays selection
            var displays = UserSettingsManager.SortedOptions_LaneDisplays_visible.Where(s => s.IsSelected_Site);

            //Check there are displays selected
            if (!displays.Any())
            {
                // An empty selection opens the lane displays dialog, and on OK that dialog runs
                // this handler again.
                On_LaneDisplayDropDownOpen(ButtonSiteOutputDisplayLaneDisplays, null);
                return;
            }

            // The folder confirmation gates all tab creation for lane displays.
            if (CheckAndConfirmFolderSelection())
            {
                //Get sites selection
                IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

                // Captured once so all lane display tabs share one group.
                TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                TabItemsManager.OpenReports(() =>
                {
                    // Nested loop over sites and ticked displays. Display 32 is skipped for sites
                    // without signals.
                    foreach (var site in SelectedSites)
                    {
                        foreach (var display in displays)
                        {
                            //Lane display 32 is shown for signalised sites only
                            if (display.LaneDisplay_id == 32 && !site.IsSignals)
                                continue;

                            // The fifth argument is 10600 plus the lane display id, so id 32 gives
                            // 10632, and it goes only to signalised sites.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 106, site, Project, 10600 + display.LaneDisplay_id, -3, activeTabGroup);
                        }
                    }

                }
               );
            }
        }

        /// <summary>
        /// Enabled when site output checks pass and at least one lane display option is visible.
        /// </summary>
        private void commandLaneDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null)
                && UserSettingsManager.SortedOptions_LaneDisplays_visible.Any();

            // Keeps the lane displays button's IsEnabled equal to the command result.
            ButtonSiteOutputDisplayLaneDisplays.IsEnabled = e.CanExecute;
        }


        /// <summary>
        /// Opens demand flow report tabs for each selected site and ticked flow option, after the
        /// usual selection and folder checks.
        /// </summary>
        private void commandDemandFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get demand flows display selection
            var selectedOptions = UserSettingsManager.SortedSiteFlowsDisplayOptions.Where(s => s.IsSelected);

            //Check there are displays selected
            if (!selectedOptions.Any())
            {
                // With no flow option ticked, the flows dialog opens, and on OK this handler runs
                // again.
                On_DemandFlowsDropDownOpen(ButtonSiteOutputDisplayDemandFlows, null);
                return;
            }

            // Only a passed confirmation lets the flow tabs open.
            if (CheckAndConfirmFolderSelection())
            {
                // Captured before the callback so the flow tabs share one group.
                TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                // Sites are fetched inside the callback, so the selection is read when OpenReports
                // runs the callback, not when the button was clicked.
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var site in GetSelectedSitesForOutput(null))
                        foreach (var option in selectedOptions)
                        {
                            //Option 4 is shown for roundabouts only
                            if (option.Option == 4 && !site.IsRoundabout)
                                continue;

                            // The fifth argument is 10200 plus the option number, so option 4
                            // gives 10204, and it goes only to roundabout sites.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 102, site, Project, 10200 + option.Option, 0, activeTabGroup);
                        }

                }
               );
            }
        }

        /// <summary>
        /// Enabled only on CheckSiteOutputCanExecute, with no requirement on flow options.
        /// </summary>
        private void commandDemandFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null);

            // Keeps the demand flows button's IsEnabled equal to the command result.
            ButtonSiteOutputDisplayDemandFlows.IsEnabled = e.CanExecute;
        }




        /// <summary>
        /// Opens one lane flow tab per site for each ticked movement class of report 128 that the
        /// site includes.
        /// </summary>
        private void commandLaneFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get sites selection
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

            //Get lane flows selections
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 128 ? mc.IsSelected : false).Select(mc => mc.MC_class);

            //Process sites selection for movement classes available for display
            var siteMovementClasses = SelectedSites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct();

            //Check selected lane flows options are available for the selected sites
            if (!selectedMovementClasses.Intersect(siteMovementClasses).Any())
            {
                // Opens the lane flows dialog when no ticked class of report 128 exists in any
                // selected site. This also covers the case where no class is ticked at all.
                On_LaneFlowsDropDownOpen(ButtonSiteOutputDisplayLaneFlows, null);
                // Nothing opens here. On OK the dialog re-enters this handler, which then tries
                // again.
                return;
            }

            // Reached only after a usable class selection exists.
            if (CheckAndConfirmFolderSelection())
            {

                // Captured once so every lane flow tab goes into the same group.
                TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                // The callback walks sites in order and, within each site, its usable classes.
                TabItemsManager.OpenReports(() =>
                {
                    // The intersection is per site, so each site opens tabs only for its own
                    // included classes. All tabs use the fixed fifth argument 12801 and differ by
                    // site and class.
                    foreach (var site in SelectedSites)
                        foreach (var mc in selectedMovementClasses.Intersect(site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class)))
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 128, site, Project, 12801, mc, activeTabGroup);
                }
               );
            }


        }

        /// <summary>
        /// Enabled only on CheckSiteOutputCanExecute.
        /// </summary>
        private void commandLaneFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null);

            // Keeps the lane flows button's IsEnabled equal to the command result.
            ButtonSiteOutputDisplayLaneFlows.IsEnabled = e.CanExecute;
        }



        /// <summary>
        /// Opens a single lane utilisation report for the whole site selection.
        /// </summary>
        private void commandLaneUtilisation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get sites selection
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

            // Returns quietly when no site is selected, before any folder prompt.
            if (!SelectedSites.Any())
                return;

            // A declined folder confirmation stops here.
            if (!CheckAndConfirmFolderSelection())
                return;

            // Makes one ShowOrCreate call with the whole selection and no tab group argument.
            TabItemsManager.OpenReports(() =>
            {
                // The fifth argument is the fixed 13301 and the site collection goes in place of a
                // single site.
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 133, SelectedSites, Project, 13301, -3);
            }
           );
        }

        /// <summary>
        /// Enabled only on CheckSiteOutputCanExecute.
        /// </summary>
        private void commandLaneUtilisation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null);

            // Keeps the lane utilisation button's IsEnabled equal to the command result.
            ButtonSiteOutputDisplayLaneUtilisation.IsEnabled = e.CanExecute;
        }


        /// <summary>
        /// Opens one movement flow tab for each site, included ticked class of report 129 and
        /// ticked flow option.
        /// </summary>
        private void commandMovementFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Get sites selection
            IEnumerable<Site> SelectedSites = GetSelectedSitesForOutput(null);

            //Get movement flows selections
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 129 ? mc.IsSelected : false).Select(mc => mc.MC_class);

            //Process sites selection for movement classes available for display
            var siteMovementClasses = SelectedSites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct();

            //Get movement flows display selections
            var selectedOptions = UserSettingsManager.SortedSiteMovementFlowDisplayOptions.Where(s => s.IsSelected);

            //Check selected movement flows options are available for the selected sites
            if (!selectedMovementClasses.Intersect(siteMovementClasses).Any())
            {
                // Only the class intersection is checked. If classes match but no flow option is
                // ticked, the loops below open nothing and no dialog appears.
                On_MovementFlowsDropDownOpen(ButtonSiteOutputDisplayMovementFlows, null);
                // On OK the dialog runs this handler again with the updated settings.
                return;
            }

            // The folder confirmation gates tab creation.
            if (CheckAndConfirmFolderSelection())
            {

                // Captured once so all movement flow tabs share one group.
                TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                // The callback nests three loops.
                TabItemsManager.OpenReports(() =>
                {
                    // With 2 sites, 2 usable classes each and 3 ticked options, the loops make 12
                    // ShowOrCreate calls. Each call's fifth argument is 12900 plus the option
                    // number.
                    foreach (var site in SelectedSites)
                        foreach (var mc in selectedMovementClasses.Intersect(site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class)))
                            foreach (var option in selectedOptions)
                                TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 129, site, Project, 12900 + option.Option, mc, activeTabGroup);

                }
               );
            }


        }

        /// <summary>
        /// Enabled only on CheckSiteOutputCanExecute.
        /// </summary>
        private void commandMovementFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(null);

            // Keeps the movement flows button's IsEnabled equal to the command result.
            ButtonSiteOutputDisplayMovementFlows.IsEnabled = e.CanExecute;
        }


        /// <summary>
        /// Shows a modal OK warning box whose caption comes from the movement display warning
        /// resource. It is used for the version messages in the movement displays handler.
        /// </summary>
        void showWarningMessage(string msg)
        {
            // TryFindResource returns null when the key is missing, so the cast yields null.
            MessageBox.Show(msg, TryFindResource("msgboxtextMovementDisplayWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        #endregion

        #region Intersection output dropdown button methods



        //Intersection Output "Approach Displays" Button dropdown event method
        void On_ApproachDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false; // AutoClose flyout as per Microsoft suggestion



            //Open approach displays selection dialog
            SiteApproachDisplaysDialog dialog = new SiteApproachDisplaysDialog
            {
                Sites = GetSelectedSitesForOutput(null),
                Owner = MainWindow
            };
            // Blocks until the dialog closes.
            dialog.ShowDialog();
            //Click button again
            if (dialog.DialogResult == true)
            {
                // OK re-runs the approach handler with null args, which the handler never reads.
                commandApproachDisplays_Executed(sender, null);
            }
        }


        //Intersection Output "Movement Displays" Button dropdown event method
        void On_MovementDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false; // AutoClose flyout as per Microsoft suggestion
            // The dialog receives the current site selection.
            SiteMovementDisplaysDialog dialog = new SiteMovementDisplaysDialog
            {
                Sites = GetSelectedSitesForOutput(null),
                Owner = MainWindow
            };
            // ShowDialog blocks until the user closes the dialog.
            dialog.ShowDialog();
            //Click button again
            if (dialog.DialogResult == true)
            {
                // On OK, re-runs the movement displays handler against the settings the dialog has
                // just changed.
                commandMovementDisplays_Executed(sender, null);
            }
        }



        //Intersection Output "Lane displays" Button dropdown event method
        void On_LaneDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false; // AutoClose flyout as per Microsoft suggestion



            //Open lane displays selection dialog
            SiteLaneDisplaysDialog dialog = new SiteLaneDisplaysDialog
            {
                Sites = GetSelectedSitesForOutput(null),
                Owner = MainWindow
            };
            // Modal, so the re-run below sees the settings as the dialog left them.
            dialog.ShowDialog();
            //Click button again
            if (dialog.DialogResult == true)
            {
                // OK re-runs the lane displays handler.
                commandLaneDisplays_Executed(sender, null);
            }
        }

        //Intersection Output "MovementFlows" Button dropdown event method
        void On_MovementFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false; // AutoClose flyout as per Microsoft suggestion



            //Open movement flows options dialog
            SiteMovementFlowsDialog dialog = new SiteMovementFlowsDialog
            {
                Sites = GetSelectedSitesForOutput(null),
                Owner = MainWindow
            };
            // Modal dialog for movement flow options.
            dialog.ShowDialog();
            //Click button again
            if (dialog.DialogResult == true)
            {
                // On OK, re-runs the movement flows handler.
                commandMovementFlows_Executed(sender, null);
            }
        }



        //Intersection Output "DemandFlows" Button dropdown event method
        void On_DemandFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false; // AutoClose flyout as per Microsoft suggestion



            //Open demand flows options dialog
            SiteFlowsOutputDialog dialog = new SiteFlowsOutputDialog
            {
                Owner = MainWindow
            };
            // Unlike the other dialogs, this one is given no Sites, only its Owner.
            dialog.ShowDialog();
            //Click button again
            if (dialog.DialogResult == true)
            {
                // OK re-runs the demand flows handler with the new option choices.
                commandDemandFlows_Executed(sender, null);
            }
        }




        //Intersection Output "LaneFlows Displays" Button dropdown event method
        void On_LaneFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false; // AutoClose flyout as per Microsoft suggestion



            //Open lane flows options dialog
            SiteLaneFlowsDialog dialog = new SiteLaneFlowsDialog
            {
                Sites = GetSelectedSitesForOutput(null),
                Owner = MainWindow
            };
            // Modal dialog for lane flow movement classes.
            dialog.ShowDialog();
            //Click button again
            if (dialog.DialogResult == true)
            {
                // On OK, re-runs the lane flows handler, which checks the class intersection
                // again.
                commandLaneFlows_Executed(sender, null);
            }
        }




        #endregion
    }
}
