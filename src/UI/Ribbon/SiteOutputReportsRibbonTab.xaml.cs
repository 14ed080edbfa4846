/*
 * Provides the ribbon tab that opens site output reports. Nineteen static routed commands are
 * bound at class level to MainWindow, so each one raised within the main window reaches a
 * CanExecute/Executed pair here. CanExecute handlers check the licence, the open project and
 * whether the selected sites suit the report, and some also set a ribbon button's IsEnabled
 * directly. Executed handlers first call CheckAndConfirmFolderSelection, then gather the matching
 * selected sites and pass TabItemsManager.OpenReports a callback that shows or creates the report
 * tabs. Split-button drop-downs instead show a settings dialog and, when it returns true, call the
 * same Executed handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows;


namespace AlroVex.SI.UI.Ribbon {
    /// <summary>
    /// Interaction logic for SiteOutputReportsRibbonTab.xaml
    /// </summary>
    public partial class SiteOutputReportsRibbonTab : BaseSIRibbonTab {
        #region ---------- COMMANDS ------------------------------------------------------------

        #region   ---------- OUTPUT ----------
        /// <summary>
        /// Each field is a public static RoutedCommand owned by this tab type, and the string is
        /// the command's Name. CreateCommandBindings pairs each field with its handlers, so adding
        /// a report needs a field here, a binding there and a CanExecute/Executed pair below.
        /// </summary>
        public static RoutedCommand ApplicationOpenSiteUserReportCommand = new RoutedCommand("OpenSiteUserReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand DiagnosticReportCommand = new RoutedCommand("DiagnosticReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand DetailedOutputReportCommand = new RoutedCommand("DetailedOutputReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand IntersectionSummaryReportCommand = new RoutedCommand("IntersectionSummaryReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand MovementSummaryReportCommand = new RoutedCommand("MovementSummaryReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand LaneSummaryReportCommand = new RoutedCommand("LaneSummaryReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand QueueAnalysisReportCommand = new RoutedCommand("QueueAnalysisReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand PhasingSummaryReportCommand = new RoutedCommand("PhasingSummaryReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand TimingAnalysisReportCommand = new RoutedCommand("TimingAnalysisReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand CriticalMovementsReportCommand = new RoutedCommand("CriticalMovementsReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand MovementTimingReportCommand = new RoutedCommand("MovementTimingReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand SaturationFlowsReportCommand = new RoutedCommand("SaturationFlowsReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand SignalCoordinationReportCommand = new RoutedCommand("SignalCoordinationReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand MultipleSequenceAnalysisReportCommand = new RoutedCommand("MultipleSequenceAnalysisReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand RoundaboutAnalysisReportCommand = new RoutedCommand("RoundaboutAnalysisReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand RoundaboutMeteringReportCommand = new RoutedCommand("RoundaboutMeteringReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand SignControlAnalysisReportCommand = new RoutedCommand("SignControlAnalysisReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand PedestrianAnalysisReportCommand = new RoutedCommand("PedestrianAnalysisReport", typeof(SiteOutputReportsRibbonTab));
        public static RoutedCommand FuelEmissionsCostReportCommand = new RoutedCommand("FuelEmissionsCostReport", typeof(SiteOutputReportsRibbonTab));





        #endregion


        /// <summary>
        /// InitializeComponent runs before the bindings are registered, so the named ribbon buttons
        /// that some CanExecute handlers write to already exist when WPF first queries those
        /// handlers.
        /// </summary>
        public SiteOutputReportsRibbonTab()
        {
            InitializeComponent();
            CreateCommandBindings();
        }


        /// <summary>
        /// Registers class-level bindings on MainWindow rather than instance bindings on this tab,
        /// so the commands are handled whenever they route through a MainWindow, not only when
        /// focus is inside this tab. The handler delegates capture this instance, so they read this
        /// tab's Project, MainWindow and buttons.
        /// </summary>
        private void CreateCommandBindings()
        {
            // Each binding pairs one command with its Executed and CanExecute handlers. WPF calls
            // CanExecute again and again as focus and input change, so those handlers must stay
            // cheap and must not show prompts.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ApplicationOpenSiteUserReportCommand, commandApplicationOpenSiteUserReport_Executed, commandApplicationOpenSiteUserReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(DiagnosticReportCommand, commandDiagnosticReport_Executed, commandDiagnosticReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(DetailedOutputReportCommand, commandDetailedOutputReport_Executed, commandDetailedOutputReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(IntersectionSummaryReportCommand, commandIntersectionSummaryReport_Executed, commandIntersectionSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(MovementSummaryReportCommand, commandMovementSummaryReport_Executed, commandMovementSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(LaneSummaryReportCommand, commandLaneSummaryReport_Executed, commandLaneSummaryReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(QueueAnalysisReportCommand, commandQueueAnalysisReport_Executed, commandQueueAnalysisReport_CanExecute));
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


        /// <summary>
        /// Shows a modal error box whose caption is the resource string found under the given key.
        /// TryFindResource returns null when the key is missing, and the cast then yields a null
        /// caption.
        /// </summary>
        private void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextOutputDataInconsistentCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }


        /// <summary>
        /// Returns true to let a report open and false to cancel it. The prompt appears only when
        /// the user option for the opening message is on and at least one site folder is selected
        /// in the project pane. Example: option on and two folders selected gives the prompt's
        /// result; option on with no folders, or option off, gives true without asking.
        /// </summary>
        private bool CheckAndConfirmFolderSelection()
        {
            switch (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message)
            {
                // The 'when' guard means only the true option value combined with a non-empty
                // folder selection matches. A false option value matches no case and falls through
                // to the final return.
                case true when MainWindow.SiteProjectPane.SelectedSiteFolders.Any():
                    return PromptFolderSelectedConfirmationMessage();
            }

            return true;
        }


        #region   ----- OUTPUT -----
        #region     .....Execute Functions....

        /// <summary>
        /// Enabled only with a valid licence, an open project and at least one selected site that
        /// has an output set. The same result is written to the split button's IsEnabled.
        /// </summary>
        private void commandApplicationOpenSiteUserReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence() && Project != null && GetSelectedSitesForInput(s => s.HasOutputset).Any();

            ribbonButtonOpenSiteUserReport.IsEnabled = e.CanExecute;
        }
        private void commandApplicationOpenSiteUserReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<Site> SelectedSites;
            IEnumerable<UserReportTemplate> selectedTemplates;

            // Materialised into a list because it is counted, indexed at [0] and enumerated again
            // inside OpenAction. A lazy query would re-read the selection each time.
            SelectedSites = GetSelectedSitesForInput(s => s.HasOutputset).ToList();

            // With no qualifying site the handler exits silently. This handler is also called
            // directly from the drop-down path, which does not go through CanExecute.
            if (SelectedSites.Count == 0)
            {
                return;
            }

            //Create a collection of selected templates;
            selectedTemplates = UserReportTemplateManager.Instance.DataContainer.SiteUserReportTemplateObservableCollection.Where(t => t.IsSelected);

            // selectedTemplates is a deferred LINQ query, so Any, All and the loop in OpenAction
            // each re-read the IsSelected flags. With no template selected, the template dialog
            // opens instead; if the dialog returns true it calls this handler again, and the check
            // reruns on the flags as they then stand.
            if (!selectedTemplates.Any())
            {
                On_SiteUserReportDropDownOpen(ribbonButtonOpenSiteUserReport, null);
                return;
            }

            // The version check applies only when every selected template uses creation option 0,
            // the option that OpenAction turns into one combined tab for several sites. Each
            // site's most recent output set must carry the same GeneratedByVersion as the first
            // site's. Example: versions A, A, B fail and show the inconsistent-versions error,
            // while a single site always passes.
            if (selectedTemplates.All(t => t.UserReportCreationOption == 0))
            {
                if (!SelectedSites.All(s => s.Outputset_Mostrecent.GeneratedByVersion == SelectedSites[0].Outputset_Mostrecent.GeneratedByVersion))
                {
                    showErrorMessage(TryFindResource("reportInconsistentOutputVersionsMessage") as string);
                    return;
                }
            }

            // Folder confirmation comes after all validation, so the user is asked only when a
            // report would actually open.
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            // Read once, before OpenReports runs the callback, so every tab the callback creates
            // goes into this same group instead of reading the active group for each tab.
            TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            // Local function passed to OpenReports. For each template, creation option 0 with more
            // than one site gives one project tab holding all the sites; otherwise there is one
            // tab per site. Example: three sites with templates X (option 0) and Y (option 1) give
            // one combined X tab plus three Y tabs. With a single site, X also gets one per-site
            // tab.
            void OpenAction()
            {
                foreach (var td in selectedTemplates)
                {
                    if (SelectedSites.Count > 1 && td.UserReportCreationOption == 0)
                    {
                        UserReportTabItem tabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(td, 1, Project, -3, true, activeTabGroup);

                        tabItem.Sites = SelectedSites;
                        tabItem.UpdateHeader();

                        tabItem.CreateReport();
                    }
                    else
                    {
                        foreach (Site s in SelectedSites)
                        {
                            UserReportTabItem tabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(td, 1, s, Project, -3, activeTabGroup);

                            // Each per-site tab gets a one-element array, so its report covers
                            // only that site even when SelectedSites holds several.
                            tabItem.Sites = new Site[] { s };
                            tabItem.UpdateHeader();

                            tabItem.CreateReport();
                        }
                    }
                }
            }

            TabItemsManager.OpenReports(OpenAction);
        }

        private void commandDiagnosticReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            // Filters the pane's selection directly with IsOutputDataCompatible, the same
            // predicate that CanExecute below uses. The result is an unmaterialised query, so the
            // selection is read when the report enumerates it, not at this line.
            var SelectedSites = MainWindow.siteProjectPane.SelectedSites.Where(s => s.IsOutputDataCompatible);

            TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Diagnostics, SelectedSites, Project));
        }

        /// <summary>
        /// Unlike the other standard reports, this does not call CheckSiteOutputCanExecute. It
        /// checks the licence, the project and whether any selected site is compatible.
        /// </summary>
        private void commandDiagnosticReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence() && Project != null && MainWindow.SiteProjectPane.SelectedSites.Any(s => s.IsOutputDataCompatible);
        }

        private void commandDetailedOutputReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            // The unfiltered output selection, matching the parameterless
            // CheckSiteOutputCanExecute call in the CanExecute handler.
            var SelectedSites = GetSelectedSitesForOutput();
            
            TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;


            // Detailed output opens one DetailedOutputTabItem per selected site, whereas the
            // standard reports pass the whole site collection to a single ShowOrCreate call.
            void OpenAction()
            {
                foreach (Site s in SelectedSites)
                {
                    TabItemsManager.ShowOrCreate<DetailedOutputTabItem>(s, activeTabGroup);
                }
            }


            TabItemsManager.OpenReports(OpenAction);
        }

        /// <summary>
        /// Uses the same unfiltered site-output check as the intersection, movement, lane, queue
        /// and fuel/emissions/cost reports.
        /// </summary>
        private void commandDetailedOutputReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute();
        }

        private void commandIntersectionSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            var SelectedSites = GetSelectedSitesForOutput();
            // A standard report is one StandardReportTabItem for the whole site set, identified by
            // StandardReportType.Output and the report enum value cast to int.
            TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Intersection_Summary, SelectedSites, Project));
        }

        private void commandIntersectionSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute();

            // Besides setting CanExecute, writes the same result to the intersection summary split
            // button's IsEnabled.
            ButtonSiteOutputReportIntersectionSummary.IsEnabled = e.CanExecute;
        }

        private void commandMovementSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            var SelectedSites = GetSelectedSitesForOutput();

            TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Movement_Summary, SelectedSites, Project));
        }

        private void commandMovementSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute();

            // Writes the result to the movement summary button's IsEnabled, as the intersection
            // summary handler does.
            ButtonSiteOutputReportMovementSummary.IsEnabled = e.CanExecute;
        }

        private void commandLaneSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same flow as the other standard reports, written as a positive if: when confirmation
            // returns false, nothing opens.
            if (CheckAndConfirmFolderSelection())
            {
                var SelectedSites = GetSelectedSitesForOutput();
                TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Lane_Summary, SelectedSites, Project));
            }
        }

        private void commandLaneSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute();
        }

        private void commandQueueAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            var SelectedSites = GetSelectedSitesForOutput();

            TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Queue_Analysis, SelectedSites, Project));
        }

        private void commandQueueAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute();
        }

        private void commandPhasingSummaryReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The switch on the bool works like the early-return form above: false cancels and
            // true opens the report.
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // Only signalised sites (IsSignals) are passed, the predicate that CanExecute
                    // also uses, so a mixed selection reports only its signal sites.
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Phasing_Summary, SelectedSites, Project));

                    break;
            }
        }

        private void commandPhasingSummaryReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals);
        }

        private void commandTimingAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Timing_Analysis, SelectedSites, Project));
                    break;
            }
        }

        private void commandTimingAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals);
        }

        private void commandCriticalMovementsReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Critical_Movements, SelectedSites, Project));
                    break;
            }
        }

        private void commandCriticalMovementsReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals);
        }

        private void commandMovementTimingReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;

                case true:
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals);

                    // Takes the stored movement-class options whose ReportID is 112 and IsSelected
                    // is set, and projects their MC_class values. The query is deferred and is
                    // evaluated for each site inside OpenAction.
                    var sitesMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 112 && mc.IsSelected).Select(mc => mc.MC_class);

                    TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                    // Unlike the other signal reports, tabs here are created per site and per
                    // movement class, with the site and class passed to ShowOrCreate instead of
                    // the whole site set.
                    void OpenAction()
                    {
                        foreach (Site s in SelectedSites)
                        {
                            // Intersect keeps only classes that are both selected in the options
                            // and included at this site, each returned once. Example: selected {0,
                            // 2} and site classes {0, 1} give {0}.
                            foreach (var mc in sitesMovementClasses.Intersect(s.IncludedMovementClassesWithAllMC.Select(m => m.MC_class)))
                            {
                                if (mc == 0)
                                {
                                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Movement_Timing, s, Project, 0, mc, activeTabGroup);
                                }
                            }
                        }
                    }

                    TabItemsManager.OpenReports(OpenAction);

                    return;
            }
        }

        private void commandMovementTimingReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals);

            // Also writes the signal-site check to the movement timing button's IsEnabled.
            ButtonSiteOutputReportMovementTiming.IsEnabled = e.CanExecute;
        }

        private void commandSaturationFlowsReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Saturation_Flows, SelectedSites, Project));
                    break;
            }
        }

        private void commandSaturationFlowsReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals);
        }

        private void commandSignalCoordinationReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Signal_Coordination, SelectedSites, Project));
                    break;
            }
        }

        private void commandSignalCoordinationReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals);
        }

        private void commandMultipleSequenceAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // Besides IsSignals, a site needs a most recent output set with at least one
                    // multisequence analysis. The null test comes first, so sites without an
                    // output set are skipped instead of throwing on the Count access.
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignals && (s.Outputset_Mostrecent != null && s.Outputset_Mostrecent.Output_multisequence_analyses.Count > 0));

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Multiple_Sequence_Analysis, SelectedSites, Project));
                    break;
            }
        }

        private void commandMultipleSequenceAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The same three conditions as the Executed filter, written with 'is not null'. The
            // two predicates must be changed together.
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignals && s.Outputset_Mostrecent is not null && s.Outputset_Mostrecent.Output_multisequence_analyses.Count > 0);
        }

        private void commandRoundaboutAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // Only roundabout sites are passed; CanExecute tests the same IsRoundabout
                    // predicate.
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsRoundabout);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Roundabout_Analysis, SelectedSites, Project));
                    break;
            }
        }

        private void commandRoundaboutAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsRoundabout);
        }

        private void commandRoundaboutMeteringReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // Filters on IsRoundaboutMetered, a narrower predicate than the roundabout
                    // analysis report's IsRoundabout.
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsRoundaboutMetered);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Roundabout_Metering, SelectedSites, Project));
                    break;
            }
        }

        private void commandRoundaboutMeteringReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsRoundaboutMetered);
        }

        private void commandSignControlAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // Sign-controlled sites feed the give-way/stop-sign analysis report value.
                    var SelectedSites = GetSelectedSitesForOutput(s => s.IsSignControlled);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.GiveWay_StopSign_Analysis, SelectedSites, Project));
                    break;
            }
        }

        private void commandSignControlAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.IsSignControlled);
        }

        private void commandPedestrianAnalysisReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // Only sites for which HasRunningMovementPeds is true are passed, matching the
                    // CanExecute predicate.
                    var SelectedSites = GetSelectedSitesForOutput(s => s.HasRunningMovementPeds);

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Pedestrian_Analysis, SelectedSites, Project));
                    break;
            }
        }

        private void commandPedestrianAnalysisReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute(s => s.HasRunningMovementPeds);
        }

        private void commandFuelEmissionsCostReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (CheckAndConfirmFolderSelection())
            {
                case false:
                    return;
                case true:
                    // The fuel, emissions and cost report takes the unfiltered output selection,
                    // like the intersection and movement summaries.
                    var SelectedSites = GetSelectedSitesForOutput();

                    TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportType.Output, (int)Standard_Output_Reports.Fuel_Emissions_Cost, SelectedSites, Project));
                    break;
            }
        }

        private void commandFuelEmissionsCostReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteOutputCanExecute();
        }


        #endregion  -----Execute Functions-----

        #region     .....On Button Functions....
        /// <summary>
        /// Runs when the user-report split button's drop-down opens. It closes the drop-down at
        /// once and instead shows SiteUserReportDialog modally, owned by the main window and given
        /// the selected sites that have output sets. Only a true result reruns the Executed
        /// handler, with null event args, which that handler never reads; false or null does
        /// nothing. The Executed handler also uses this method as its fallback when no template is
        /// selected.
        /// </summary>
        private void On_SiteUserReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            switch (new SiteUserReportDialog() { Sites = GetSelectedSitesForInput(s => s.HasOutputset), Owner = MainWindow }.ShowDialog())
            {
                case true:
                    commandApplicationOpenSiteUserReport_Executed(sender, null);
                    break;
            }
        }
        #endregion

        #region     .....Dialog Functions....
        /// <summary>
        /// Same pattern for the intersection summary: close the drop-down, show the settings dialog
        /// for the selected output sites, and on true open the report through the Executed handler,
        /// which still asks for folder confirmation. A null dialog result reaches the default case
        /// and returns.
        /// </summary>
        private void On_IntersectionSummaryReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            switch (new SiteIntersectionSummaryDialog() { Sites = GetSelectedSitesForOutput(), Owner = MainWindow }.ShowDialog())
            {
                case true:
                    commandIntersectionSummaryReport_Executed(sender, null);
                    break;
                case false:
                default:
                    return;
            }
        }
        private void On_MovementSummaryReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            // Movement summary variant. A null dialog result matches neither case, so the method
            // ends without opening anything.
            switch (new SiteMovementSummaryDialog() { Sites = GetSelectedSitesForOutput(), Owner = MainWindow }.ShowDialog())
            {
                case false:
                    return;
                case true:
                    commandMovementSummaryReport_Executed(sender, null);
                    break;
            }
        }
        #endregion


        #endregion
        #endregion
    }
}
