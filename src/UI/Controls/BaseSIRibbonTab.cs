/*
 * A WPF ribbon tab base class. It holds the current project, main window and tab items manager as
 * dependency properties, and gives derived tabs shared helpers. The message helpers show modal
 * boxes whose captions and texts come from resources. Most members come in Check/Get pairs. A
 * Check method decides whether a command can run by combining the licence flag, the project and
 * the live selection in the main window's panes and tree views. Its Get partner returns the
 * selected items that pass similar per-item filters, usually without the licence and project
 * tests. All of them read MainWindow on each call, so it must be assigned before any helper runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Ribbon;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.Data;
using System.Windows.Threading;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Controls
{
    public class BaseSIRibbonTab : RibbonTab
    {
        #region DependencyProperties

        /// <summary>
        /// Registered with null metadata, so Project stays null until the host sets it. Each Check
        /// method tests for null before reading project flags such as HasSites or HasNetworks.
        /// </summary>
        public static DependencyProperty ProjectProperty
            = DependencyProperty.Register("Project", typeof(Project), typeof(BaseSIRibbonTab), null);

        /// <summary>
        /// Also null by default. The Check methods dereference it once their licence and project
        /// tests pass, and the Get methods dereference it without any test.
        /// </summary>
        public static DependencyProperty MainWindowProperty
            = DependencyProperty.Register("MainWindow", typeof(MainWindow), typeof(BaseSIRibbonTab), null);

        /// <summary>
        /// Nothing in this class reads it; it is only stored and exposed through the
        /// TabItemsManager wrapper.
        /// </summary>
        public static DependencyProperty TabItemsManagerProperty
            = DependencyProperty.Register("TabItemsManager", typeof(TabItemsManager), typeof(BaseSIRibbonTab), null);
        #endregion

        #region Properties

        public AlroVex.SI.Data.Project Project
        {
            get { return (Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        public AlroVex.SI.UI.Windows.MainWindow MainWindow
        {
            get { return (MainWindow)GetValue(MainWindowProperty); }
            set { SetValue(MainWindowProperty, value); }
        }

        public AlroVex.SI.UI.Classes.TabItemsManager TabItemsManager
        {
            get { return (TabItemsManager)GetValue(TabItemsManagerProperty); }
            set { SetValue(TabItemsManagerProperty, value); }
        }

        #endregion

        #region Methods

        public BaseSIRibbonTab()
        {

        }

        /// <summary>
        /// TryFindResource searches the element tree and then application resources. A missing key,
        /// or a resource that is not a string, leaves the caption null rather than throwing.
        /// </summary>
        protected void ShowErrorMessage(string msg)
        {
            MessageBox.Show(MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Same pattern as ShowErrorMessage, with the warning caption key and icon.
        /// </summary>
        protected void ShowWarningMessage(string msg)
        {
            MessageBox.Show(MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// For mc = 3 the name is looked up under "mc_name_3". Each entry gets its own line, so
        /// ["A", "B"] becomes "\r\nA\r\nB", which leaves one blank line after the header's own line
        /// break. An empty list shows the header alone.
        /// </summary>
        protected void ShowMCNotAvailableMessage(List<string> errorList, int mc)
        {
            string mcName = TryFindResource("mc_name_" + mc) as string;
            string msg = "" ;

            foreach (string site in errorList)
                msg += "\r\n" + site;

            MessageBox.Show("The following Sites / Networks / Routes do not include the selected Movement Class (" + mcName + "):\r\n" + msg,
                          "Movement Class (" + mcName + ") Not Available", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Returns true only when the Yes button was clicked; any other outcome returns false.
        /// </summary>
        protected bool PromptFolderSelectedConfirmationMessage()
        {
            var dlgMessage = new DoNotShowAgainMsgDialog(TryFindResource("msgboxtextFolderSelectedDisplayPaneWarningMessage") as string);
            dlgMessage.Owner = MainWindow;

            // Make it a bit taller to accommodate the image
            dlgMessage.Height += 10;

            // Only Yes and No stay visible and the close icon is hidden, so those two buttons are
            // the offered answers.
            dlgMessage.ShowCancelButton = false;
            dlgMessage.ShowApplyButton = false;
            dlgMessage.ShowOKButton = false;
            dlgMessage.ShowYesButton = true;
            dlgMessage.ShowNoButton = true;
            dlgMessage.ShowCloseIcon = false;

            dlgMessage.Title = TryFindResource("msgboxtextFolderSelectedDisplayPaneWarningCaption") as string;

            dlgMessage.iconConfirm.Source =
                GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
            // ShowDialog blocks until the dialog closes, so ButtonClicked and ShowConfirmationMsg
            // are read only after the user has answered. ShowConfirmationMsg is saved to user
            // options whichever button was pressed.
            dlgMessage.ShowDialog();

            UserSettingsManager.UserOptions.Show_all_output_reports_opening_message = dlgMessage.ShowConfirmationMsg;

            return (dlgMessage.ButtonClicked == GeneralPurposeModelDialog.DlgResults.YES); 
        }

        #endregion

        #region Ribbon Dependency Properties

        /// <summary>
        /// Defaults to enumRibbonTabGroups.Undefined for tabs that never set it.
        /// </summary>
        public static readonly DependencyProperty RibbonTabGroupProperty
            = DependencyProperty.Register("RibbonTabGroup",
                                          typeof(Classes.enumRibbonTabGroups),
                                          typeof(BaseSIRibbonTab),
                                          new PropertyMetadata(enumRibbonTabGroups.Undefined));

        public enumRibbonTabGroups RibbonTabGroup
        {
            get { return (enumRibbonTabGroups)GetValue(RibbonTabGroupProperty); }
            set { SetValue(RibbonTabGroupProperty, value); }
        }

        /// <summary>
        /// False by default; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty ShowSecondaryNavArrowProperty
            = DependencyProperty.Register(nameof(ShowSecondaryNavArrow), typeof(bool), typeof(BaseSIRibbonTab), new PropertyMetadata(false));

        public bool ShowSecondaryNavArrow
        {
            get { return (bool)GetValue(ShowSecondaryNavArrowProperty); }
            set { SetValue(ShowSecondaryNavArrowProperty, value); }
        }

        /// <summary>
        /// False by default and not read in this class; the wrapper below exposes it under the name
        /// IsTabGroupHeaderOnly.
        /// </summary>
        public static readonly DependencyProperty IsTabGroupHeaderProperty
            = DependencyProperty.Register("IsTabGroupHeader", typeof(bool), typeof(BaseSIRibbonTab), new PropertyMetadata(false));

        public bool IsTabGroupHeaderOnly
        {
            get { return (bool)GetValue(IsTabGroupHeaderProperty); }
            set { SetValue(IsTabGroupHeaderProperty, value); }
        }

        #endregion

        #region Ribbon EnabledProperty

        /// <summary>
        /// Queries the licence manager singleton on every call, so each Check method sees the
        /// current licence state. The unboxing cast expects the property to hold a bool.
        /// </summary>
        protected bool CheckLicence()
        {
            return (bool)Licensing.LicenseManagerSingleton.Instance.GetValue(Licensing.LicenseManagerSingleton.IsLicensedProperty);
        }

        // Methods to determine of an item should be 'IsEnables' for input display and calculation
        protected bool CheckSiteCanExecute(Func<Site, bool>? siteCondition = null)
        {
            // The optional siteCondition adds a caller filter, and a null condition passes through
            // the ?? true fallback. Any() stops at the first match, and an empty selection gives
            // false.
            if (CheckLicence() && Project != null && Project.HasSites)
            {
                return MainWindow.siteProjectPane.SelectedSites.Any(s => (s.IsInputDataCompatible && (siteCondition?.Invoke(s) ?? true)));
            }

            return false;
        }

        // A method to GET SELECTED sites for input, based on the license, having sites etc.
        protected IEnumerable<Site> GetSelectedSitesForInput(Func<Site, bool>? siteCondition = null)
        {
            // Same per-site filter as CheckSiteCanExecute, with no licence or project test. The
            // deferred query re-reads the pane's selection each time it is enumerated.
            return MainWindow.siteProjectPane.SelectedSites.Where(s => (s.IsInputDataCompatible && (siteCondition?.Invoke(s) ?? true)));
        }

        // As above, but with the site containing an output set
        protected bool CheckSiteOutputCanExecute(Func<Site, bool>? siteCondition = null)
        {
            if (CheckLicence() && Project != null)
            {
                // A site qualifies only when it is output-compatible, already has an output set
                // and passes siteCondition.
                return MainWindow.siteProjectPane.SelectedSites.Any(s => (s.IsOutputDataCompatible && s.HasOutputset && (siteCondition?.Invoke(s) ?? true)));
            }
            return false;

        }

        // A method to GET SELECTED sites for output, based on the license, having sites etc.
        protected IEnumerable<Site> GetSelectedSitesForOutput(Func<Site, bool>? siteCondition = null)
        {
            // Same filter as CheckSiteOutputCanExecute, returned as a deferred query.
            return MainWindow.siteProjectPane.SelectedSites.Where(s => (s.IsOutputDataCompatible && s.HasOutputset && (siteCondition?.Invoke(s) ?? true)));
        }

        // Methods to determine of an item should be 'IsEnables' for input display and calculation
        protected bool CheckNetworkInputCanExecute(bool allowSingleOnly = false, bool allowEmpty = false)
        {
            if (CheckLicence() && Project != null)
            {
                if (Project.HasNetworks)
                {
                    if (allowSingleOnly)
                    {
                        // Single mode reads the Networks tree view, where OfType skips routes. A
                        // selection made only of routes leaves this empty and triggers the
                        // fallback below.
                        IEnumerable<Network> networks = MainWindow.TreeViewNetworks.SelectedItems.OfType<Network>();

                        if (!networks.Any())
                        {
                            // No networks selected, so use the networks of the selected routes
                            networks = MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>()
                                            .Where(r => r.Network != null)
                                            .Select(r => r.Network)
                                            .Distinct();
                        }

                        // Distinct merges routes that share a network. Two routes on network N
                        // give one entry and continue, while routes on N and M give two and return
                        // false, as does an empty selection.
                        if (networks.Count() != 1)
                        {
                            return false;
                        }

                        Network? firstNetwork = networks.FirstOrDefault();

                        // The one network must be input-compatible, pass Within on its site count
                        // with bounds 2 and int.MaxValue and allowEmpty passed through, and be of
                        // a non-vehicle type.
                        return firstNetwork != null
                               && firstNetwork.IsInputDataCompatible
                               && firstNetwork.NetworkSites.Count.Within(2, int.MaxValue, allowEmpty)
                               && firstNetwork.NetworkType.NotVehicle();
                    }
                    else
                    {
                        // Multi mode uses the pane's selected networks. One input-compatible
                        // network is enough, but the site-count and type tests must hold for every
                        // network, so one unsuitable network disables the command. On an empty
                        // selection All is true but Any is false, so the result is false.
                        IEnumerable<Network> selectedNetworks = MainWindow.NetworkProjectPane.SelectedNetworks;

                        return selectedNetworks.Any(n => n.IsInputDataCompatible)
                               && selectedNetworks.All(n => n.NetworkSites.Count.Within(2, int.MaxValue, allowEmpty))
                               && selectedNetworks.All(n => n.NetworkType.NotVehicle());
                    }
                }
            }

            return false;
        }

        // A method to GET SELECTED Networks for input, based on the license, having sites etc.
        protected IEnumerable<Network> GetSelectedNetworksForInput(bool allowEmpty = false, Func<Network, bool>? nwCondition = null)
        {
            // Filters networks one by one, dropping the failures, whereas
            // CheckNetworkInputCanExecute rejects the whole selection when one network fails a
            // test. A null nwCondition adds no extra filter.
            return MainWindow.NetworkProjectPane.SelectedNetworks
                        .Where(n => (n.IsInputDataCompatible
                                    && (n.NetworkType.NotVehicle())
                                    && n.NetworkSites.Count.Within(2, int.MaxValue, allowEmpty)
                                    && (nwCondition?.Invoke(n) ?? true)
                              ));
        }

        // Methods to determine if an item should be 'IsEnables' for output display and calculation
        protected bool CheckNetworkOutputCanExecute(Func<Network, bool>? networkCondition = null)
        {
            if (CheckLicence() && Project != null)
            {
                if (Project.HasNetworks)
                {
                    IEnumerable<Network> networkSelection = MainWindow.NetworkProjectPane.SelectedNetworks;

                    // At least one network must have output and pass networkCondition. The
                    // site-count test (allowEmpty false) and the type test must hold for all
                    // selected networks.
                    if (networkSelection.Any(n => n.IsOutputDataCompatible && n.HasNetworkOutput && (networkCondition?.Invoke(n) ?? true))
                        && networkSelection.All(n => n.NetworkSites.Count.Within(2, int.MaxValue, false)))
                    {
                        return networkSelection.All(n => n.NetworkType.NotVehicle());
                    }
                }
            }
            return false;
        }

        // A method to GET SELECTED Networks for output, based on the license, outputset etc.
        protected IEnumerable<Network> GetSelectedNetworksForOutput(Func<Network, bool>? nwCondition = null)
        {
            // Every test applies per network. With one output-ready network and one without
            // output, only the first is returned.
            return MainWindow.NetworkProjectPane.SelectedNetworks
                   .Where(n => n.IsOutputDataCompatible
                               && n.HasNetworkOutput
                               && n.NetworkSites.Count.Within(2, int.MaxValue, false)
                               && n.NetworkType.NotVehicle()
                               && (nwCondition?.Invoke(n) ?? true)
                   );
        }

        protected bool CheckNetworkSiteInputDataCompatibility()
        {
            // Reads the Network Sites tree view with no licence or project test. A network site
            // whose Site is null counts as incompatible through ?? false.
            return MainWindow.TreeViewNetworkSites.SelectedItems
                .OfType<NetworkSite>()
                .Any(ns => ns.Site?.IsInputDataCompatible ?? false);
        }

        // Methods to determine of an item should be 'IsEnables' for input display and calculation
        protected bool CheckNetworkSiteOutputCanExecute(Func<NetworkSite, bool>? nwSiteCondition = null)
        {
            if (CheckLicence() && Project != null)
            {
                if (Project.HasNetworks)
                {
                    IEnumerable<Network> selectedNetworks = MainWindow.NetworkProjectPane.SelectedNetworks;

                    // Needs exactly one selected network; none or several return false before any
                    // network site is looked at.
                    if (selectedNetworks.Count() != 1)
                    {
                        return false;
                    }

                    Network? network = selectedNetworks.FirstOrDefault();

                    if (network != null
                        && network.IsOutputDataCompatible
                        && network.HasNetworkOutput
                        && network.NetworkSites.Count.Within(2, int.MaxValue, false)
                        && network.NetworkType.NotVehicle())
                    {
                        // !(x == false) passes when Site is null or compatible, and fails only
                        // when a Site exists and reports false. The network site must also already
                        // have an output set.
                        return MainWindow.NetworkProjectPane.SelectedNetworkSites
                                .Any(ns => !(ns.Site?.IsOutputDataCompatible == false)
                                    && ns.SiteOutputset != null
                                    && (nwSiteCondition?.Invoke(ns) ?? true)
                                );
                    }
                }
            }
            return false;
        }

        // A method to GET SELECTED Networks for output, based on the license, outputset etc.
        protected IEnumerable<NetworkSite> GetSelectedNetworkSitesForOutput(Func<NetworkSite, bool>? nwSiteCondition = null)
        {
            // Uses the same null-tolerant Site test as CheckNetworkSiteOutputCanExecute, plus the
            // owning network's type test and the caller's condition.
            return MainWindow.NetworkProjectPane.SelectedNetworkSites
                   .Where(ns => !(ns.Site?.IsOutputDataCompatible == false)
                       && ns.Network.NetworkType.NotVehicle()
                       && (nwSiteCondition?.Invoke(ns) ?? true)
                   );
        }

        // Methods to determine if an item should be 'IsEnables' for input display and calculation
        protected bool CheckRouteInputCanExecute(bool allowSingleOnly = false)
        {
            if (CheckLicence() && Project != null)
            {
                // Routes come from the Networks tree view. The query is deferred, so each Any,
                // Count and Select below enumerates the selection again.
                IEnumerable<Route> routes = MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>();

                if (Project.HasNetworks)
                {
                    Network? network = null;

                    if (routes.Any())
                    {
                        // network is set only when exactly one route is selected; with two or more
                        // it stays null.
                        if (routes.Count() == 1)
                        {
                            Route? route = routes.FirstOrDefault();

                            if (route != null)
                            {
                                network = route.Network;
                            }
                        }

                        // Three routes on two networks leave two entries, and each must pass the
                        // site-count and type tests to keep the command enabled.
                        IEnumerable<Network> networks = routes.Select(r => r.Network).Distinct();

                        if (networks.All(n => (n.NetworkSites.Count.Within(2, int.MaxValue, false)
                                            && n.NetworkType.NotVehicle())))
                        {
                            // With several routes the null network makes the ?. expression null,
                            // and ?? false returns false. One route on a suitable,
                            // input-compatible network returns true.
                            if (allowSingleOnly)
                            {
                                return (networks.Any(n => n.IsInputDataCompatible)
                                        && (network?.NetworkType.NotVehicle() ?? false)
                                        );
                            }
                            else
                            {
                                // Otherwise the pane's input-report routes must include one with a
                                // non-vehicle network; == true treats a null network as no. The
                                // tree-view networks must also include an input-compatible one.
                                return (MainWindow.NetworkProjectPane.SelectedRoutesForInputReports.Where(r => r.Network?.NetworkType.NotVehicle() == true).Any() && networks.Any(n => n.IsInputDataCompatible));
                            }
                        }
                    }
                }
            }

            return false;
        }

        // Protected SELECTED Routes for input which have been restricted on the basis of license etc.
        protected Route? GetSelectedSingleRouteForInput()
        {
            // Returns the route only when exactly one is selected and its network is non-null,
            // input-compatible, non-vehicle and passes the site-count test. Otherwise it returns
            // null, which callers must handle.
            var routes = MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>();

            if (routes.Any() && routes.Count() == 1)
            {
                var route = routes.First();
                if (route.Network != null && route.Network.IsInputDataCompatible && route.Network.NetworkSites.Count.Within(2, int.MaxValue, false) &&
                    route.Network.NetworkType.NotVehicle())
                {
                    return route;
                }
            }

            return null;
        }

        /// <summary>
        /// Filters the pane's input-report routes, not the tree view, with the same network tests
        /// as GetSelectedSingleRouteForInput, and returns a deferred query.
        /// </summary>
        protected IEnumerable<Route> GetSelectedRoutesForInput()
        {
            return MainWindow.NetworkProjectPane.SelectedRoutesForInputReports
                .Where(r => r.Network != null && r.Network.IsInputDataCompatible
                && r.Network.NetworkSites.Count.Within(2, int.MaxValue, false)
                && r.Network.NetworkType.NotVehicle());
        }

        // Methods to determine of an item should be 'IsEnables' for route output display and calculation
        protected bool CheckRouteOutputCanExecute()
        {
            if (CheckLicence() && Project != null)
            {
                if (Project.HasNetworks)
                {
                    // Routes without a network are dropped first, so the Select over r.Network
                    // below sees only non-null networks.
                    IEnumerable<Route> routes = MainWindow.NetworkProjectPane.SelectedRoutesForOutputReports
                                                                 .Where(r => r.Network != null);

                    if (!Enumerable.Any(routes))
                    {
                        // There are no routes selected
                        return false;
                    }

                    // Disable the button if any network is unsuitable for route output
                    if (routes.Select(r => r.Network).Distinct().Any(n => !(n.NetworkSites.Count.Within(2, int.MaxValue, false)
                                                                            && n.NetworkType.NotVehicle())))
                    {
                        return false;
                    }

                    // Output compatibility is tested per route after the suitability test.
                    // Incompatible routes are therefore ignored rather than disabling the command,
                    // as long as one compatible route remains.
                    IEnumerable<Route> routes2 = routes.Where(r => r.Network.IsOutputDataCompatible);

                    if (!Enumerable.Any(routes2))
                    {
                        return false;
                    }

                    // The first compatible route's summary option is the reference: A, A, B
                    // disables the command and A, A, A enables it. Incompatible routes are not
                    // compared.
                    Route? r = routes2.FirstOrDefault();

                    if (r != null)
                    {
                        // All selected routes must share the same route summary option
                        return !routes2.Any(route => route.RouteSummaryOption != r.RouteSummaryOption);
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A method to get SELECTED Routes for output, based on the license, outputset etc.
        /// </summary>
        protected IEnumerable<Route> GetSelectedRoutesForOutput()
        {
            // Applies every network test per route, then returns either all surviving routes or
            // none.
            IEnumerable<Route> routes = MainWindow.NetworkProjectPane.SelectedRoutesForOutputReports
                        .Where(r => r.Network != null
                                && r.Network.IsOutputDataCompatible
                                && r.Network.NetworkSites.Count.Within(2, int.MaxValue, false)
                                && r.Network.NetworkType.NotVehicle());

            // If the survivors mix options, such as A and B, the method falls through to the empty
            // collection, so callers get no routes rather than part of the selection.
            if (Enumerable.Any(routes))
            {
                Route? firstRoute = routes.FirstOrDefault();

                // Only return the routes if they all share the same route summary option
                if (firstRoute != null && routes.All(r => r.RouteSummaryOption == firstRoute.RouteSummaryOption))
                {
                    return routes;
                }
            }

            // By default the class will return off empty array rather than null!
            return [];
        }

        // Methods to determine of an item should be 'IsEnables' for SiteBinSummary input display and calculation
        protected bool CheckSiteVolumeBinInputCanExecute()
        {
            // Needs the licence, a project and at least one input-compatible bin among the pane's
            // selected site volume bins.
            if (CheckLicence() && Project != null)
            {
                return MainWindow.volumeStoreProjectPane.SelectedSiteVolumeBins.Any(b => b.IsInputDataCompatible);
            }
            return false;
        }
        // Methods to determine of an item should be 'IsEnables' for AnalysisVolumeBin input display and calculation
        protected bool CheckAssignVolumeBinInputCanExecute(bool allowSingleOnly = false)
        {
            if (CheckLicence() && Project != null)
            {
                // Only single mode uses this tree-view selection; multi mode reads the pane's
                // selected bins instead.
                var b = MainWindow.TreeViewAssignVolumeBins.SelectedItems.OfType<AssignVolumeBin>();

                if (Project.HasAssignVolumeBins)
                {
                    bool selectedBinIsInputCompatible;
                    // selectedBinIsInputCompatible ends true only when exactly one bin is selected
                    // and that bin is input-compatible. None or several leave it false.
                    if (b.Any())
                    {
                        if (b.Count() == 1)
                        {
                            var bin = b.FirstOrDefault();

                            selectedBinIsInputCompatible = (bin != null && bin.IsInputDataCompatible);
                        }
                        else
                        {
                            selectedBinIsInputCompatible = false;
                        }
                    }
                    else
                    {
                        selectedBinIsInputCompatible = false;
                    }

                    // One compatible bin enables the command. With two bins selected the Count
                    // test fails even if both are compatible.
                    if (allowSingleOnly)
                    {
                        // Volume Bins and Proportional Assign bins only handle a single threshold is selected
                        return (b.Count() == 1 && selectedBinIsInputCompatible);
                    }
                    else
                    {
                        // Multi mode enables the command when any of the pane's selected bins is
                        // input-compatible, however many are selected.
                        IEnumerable<AssignVolumeBin> bins = MainWindow.volumeStoreProjectPane.SelectedAssignVolumeBins;

                        return (bins.Any(b => b.IsInputDataCompatible));
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
