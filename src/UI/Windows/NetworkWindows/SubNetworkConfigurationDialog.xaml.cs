/*
 * Lets the user pick sites of an existing network on a selection-only canvas and, on accept,
 * builds a new network that holds only those sites. When the base class sets Network, the dialog
 * proposes a name and builds a NetworkConfiguration; item changes in that configuration keep
 * SelectedSites and the link flags on the canvas in step, and dialog_Loaded then loads it.
 * Accepting starts a worker thread that sends each step back to the dispatcher: the project is
 * told a network is being added, the whole network is copied, unselected sites are queued for
 * removal and saved, and canvas z-indexes and short-section flags are copied onto the result. In
 * clone-with-sites mode that copy is then cloned with its sites and deleted, so only the clone
 * remains.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Threading;
 
namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class SubNetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        #region DependencyProperties

        public static DependencyProperty IsCloneNetworkWithSitesProperty = DependencyProperty.Register("IsCloneNetworkWithSites", typeof(bool), typeof(SubNetworkConfigurationDialog), null);

        /// <summary>
        /// Registered without metadata, so the default is 0.0 until the constructor sets it to 1.
        /// </summary>
        public static DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(SubNetworkConfigurationDialog), null);

        public static DependencyProperty SubNetworkNameProperty = DependencyProperty.Register("SubNetworkName", typeof(string), typeof(SubNetworkConfigurationDialog), new FrameworkPropertyMetadata(null));

        public static DependencyProperty SelectedSitesProperty = DependencyProperty.Register("SelectedSites", typeof(List<NetworkConfigurationSite>), typeof(SubNetworkConfigurationDialog), null);

        public static DependencyProperty HasDisallowedSitesProperty = DependencyProperty.Register("HasDisallowedSites", typeof(bool), typeof(SubNetworkConfigurationDialog), null);
        #endregion


        #region Window event and drawing handlers

        /// <summary>
        /// The change callback hands every new or cleared configuration to OnConfigurationChanged,
        /// which moves the event subscriptions from the old object to the new one.
        /// </summary>
        internal static DependencyProperty ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(NetworkConfiguration), typeof(SubNetworkConfigurationDialog),
            new FrameworkPropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => ((SubNetworkConfigurationDialog)s).OnConfigurationChanged(e)));

        public SubNetworkConfigurationDialog()
        {
            InitializeComponent();
            Scale = 1;
            WindowState = WindowState.Normal;
        }

        public bool IsCloneNetworkWithSites
        {
            get { return (bool)GetValue(IsCloneNetworkWithSitesProperty); }
            set { SetValue(IsCloneNetworkWithSitesProperty, value); }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public string SubNetworkName
        {
            get { return (string)GetValue(SubNetworkNameProperty); }
            set { SetValue(SubNetworkNameProperty, value); }
        }

        public List<NetworkConfigurationSite> SelectedSites
        {
            get { return (List<NetworkConfigurationSite>)GetValue(SelectedSitesProperty); }
            set { SetValue(SelectedSitesProperty, value); }
        }

        internal override bool OverrideProcessCheck()
        {
            // Passes only when the configuration holds at least one site; an empty site list
            // returns false.
            return Configuration.Sites.Any();
        }

        internal bool HasDisallowedSites
        {
            get { return (bool)GetValue(HasDisallowedSitesProperty); }
            set { SetValue(HasDisallowedSitesProperty, value); }
        }

        /// <summary>
        /// Runs on every change of Network. For a non-null network it proposes the next name,
        /// resets the selection and the canvas lists of added links and sites, and builds a fresh
        /// configuration. Clearing Network drops the configuration and selection and detaches the
        /// name handler from the old network.
        /// </summary>
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            Network oldNetwork = (Network)args.OldValue;

            if (Network != null)
            {
                Tuple<string, int> names = Network.Project.RetrieveNamePrefixAndNumber();
                string namePrefix = names.Item1;
                int highestNumber = names.Item2;

                // Example: a prefix of "Network" with highest number 4 gives "Network5".
                SubNetworkName = namePrefix + (highestNumber + 1);

                SelectedSites = new List<NetworkConfigurationSite>();
                Configuration = new NetworkConfiguration(Network);
                // True when any site in the whole project differs from this network in driving
                // side or in units.
                HasDisallowedSites = Network.Project.AllSites.Any(s => s.Driveonleft != Network.DriveOnLeft || s.Units != Network.Units);
                Network.NameChanged += Network_NameChanged;
                configurationControl.NewAddedLinks = new List<NetworkConfigurationLink>();
                configurationControl.NewAddedSites = new List<NetworkConfigurationSite>();
            }
            else
            {
                // Clearing Configuration also detaches its handlers through
                // OnConfigurationChanged.
                Configuration = null;
                SelectedSites = null;

                if (oldNetwork != null) oldNetwork.NameChanged -= Network_NameChanged;
            }
        }

        /// <summary>
        /// Puts SelectedSites into the order of Network.SortedNetworkSites, keeping for each sorted
        /// site the first selected entry that refers to the same Site. Example: a selection of [C,
        /// A] with sorted order [A, B, C] gives [A, C]. A selected site missing from the sorted
        /// list is dropped.
        /// </summary>
        public void SortSelectedSites()
        {
            var networkConfigSites = SelectedSites.ToList();
            var sortedSites = new List<NetworkConfigurationSite>();

            foreach (var site in Network.SortedNetworkSites)
                if (networkConfigSites.Select(s => s.Site).Contains(site.Site))
                    sortedSites.Add(networkConfigSites.FirstOrDefault(s => s.Site == site.Site));

            // A new list is assigned instead of reordering in place, so the dependency property
            // sees a new value.
            SelectedSites = sortedSites;
        }

        public NetworkConfiguration Configuration
        {
            get { return (NetworkConfiguration)GetValue(ConfigurationProperty); }
            set { SetValue(ConfigurationProperty, value); }
        }

        /// <summary>
        /// Handlers are removed from the old value before they are added to the new one, so a
        /// replaced configuration no longer refreshes this dialog.
        /// </summary>
        private void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
        {
            var oldConfiguration = e.OldValue as NetworkConfiguration;
            var newConfiguration = e.NewValue as NetworkConfiguration;

            if (oldConfiguration != null)
            {
                oldConfiguration.CollectionChanged -= NetworkConfiguration_CollectionChanged;
                oldConfiguration.CollectionItemChanged -= NetworkConfiguration_CollectionItemChanged;
            }

            if (newConfiguration != null)
            {
                newConfiguration.CollectionChanged += NetworkConfiguration_CollectionChanged;
                newConfiguration.CollectionItemChanged += NetworkConfiguration_CollectionItemChanged;
            }
        }

        private void NetworkConfiguration_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// A change of IsSelected on any item rebuilds SelectedSites in the configuration's site
        /// order, not the sorted network order. Every item change, IsSelected included, refreshes
        /// the link flags.
        /// </summary>
        private void NetworkConfiguration_CollectionItemChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    SelectedSites = Configuration.Sites.Where(s => s.IsSelected).ToList();
                    RefreshNetworkLinks();
                    break;
                default:
                    RefreshNetworkLinks();
                    break;
            }
        }

        private void Network_NameChanged(object sender, EventArgs e)
        {
            UpdateDialogTitle();
        }

        /// <summary>
        /// Picks the title resource by clone mode, then appends the network name cut to its first
        /// 30 characters; a 45-character name shows only characters 0 to 29. Nothing changes while
        /// Network is null. FindResource throws if either resource key is missing.
        /// </summary>
        private void UpdateDialogTitle()
        {
            string title = "";

            if (IsCloneNetworkWithSites)
                title = (string)FindResource("dialogtextNetworkConfigurationClonePartOfNetworkWithSites");
            else
                title = (string)FindResource("dialogtextNetworkConfigurationClonePartOfNetwork");

            if (Network == null) return;

            if (this.Title == title) return;

            Title = title + " - " + (Network.Name.Length > 30 ? Network.Name.Remove(30) : Network.Name);
        }

        /// <summary>
        /// Walks the NetworkLink controls on the configuration canvas and sets geometry-based flags
        /// on each one and on the stored leg connection running from its approach leg to its exit
        /// leg. Only that direction is matched here. Nothing happens when the canvas has no links.
        /// </summary>
        private void RefreshNetworkLinks()
        {
            var nwSites = Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));

            var configLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();

            if (configLinks.Any())
                foreach (var link in configLinks)
                {
                    /* To calculate is there is another link at an obtuse angle */
                    Vector startApproach = link.EndApproach - link.StartExit;
                    Vector otherLink = link.EndExit - link.StartApproach;
                    Vector mySelf = link.StartExit - link.StartApproach;
                    Vector startLink = link.EndApproach - link.EndExit;

                    // Vector.AngleBetween gives signed degrees between -180 and 180. The sign is
                    // flipped for drive-on-left networks, so a turn that gives -30 on a right-hand
                    // network gives 30 there and is not marked short.
                    double angle = Vector.AngleBetween(startApproach, mySelf) * (Configuration.Network.DriveOnLeft ? -1 : 1);

                    var legConnections = nwSites.FirstOrDefault(c => c.NetworkLeg1.Leg == link.ApproachLeg && c.NetworkLeg2.Leg == link.ExitLeg);

                    // The drawn link takes the geometry test's result; the stored connection keeps
                    // its own flag unless the geometry test below clears it.
                    link.IsShortNetworkSection = mySelf == startLink && angle <= 0 && angle > -180;

                    // A link with no matching stored connection keeps only the flag on the drawn
                    // control.
                    if (legConnections == null)
                        continue;

                    // This condition is the exact negation of the test above, so the stored flag
                    // can only be cleared here, never set.
                    if (mySelf != startLink || angle > 0 || angle <= -180)
                        legConnections.IsShortNetworkSection = false;

                    double angle1 = Math.Abs(Vector.AngleBetween(otherLink, mySelf));
                    double angle2 = Math.Abs(Vector.AngleBetween((link.Start - link.End), mySelf));

                    Vector startLine = link.StartExit - link.StartApproach;
                    Vector endLine = link.End - link.Start;
                    // A dot product of zero means the first exit segment is at right angles to the
                    // start-to-end line; the test uses exact floating-point equality.
                    bool perpendiculares = (startLine.X * endLine.X + startLine.Y * endLine.Y == 0);

                    // Perfect alignment needs all exact conditions at once: equal approach and
                    // other vectors, the own segment equal to the start link, both absolute angles
                    // exactly 90 degrees, and the right-angle check.
                    legConnections.IsPerfectlyAligned = (startApproach == otherLink && mySelf == startLink && angle1 == 90 && angle2 == 90) && perpendiculares;
                }
            else
                return;
        }

        /// <summary>
        /// Builds the subset network. The project first copies the whole original network. Sites of
        /// the copy that are not in the selection are then removed through a configuration loaded
        /// for the copy. Removal only queues routes and CCGs and drops sites from that
        /// configuration; SaveChanges applies it before the later steps run on the copy.
        /// </summary>
        private Network AddNewSubsetNetwork(Network originalNetwork, List<NetworkConfigurationSite> networkConfigurationSites)
        {
            var selectedSites = networkConfigurationSites.Select(n => n.Site).ToList();

            Network subnetwork = originalNetwork.Project.CreateNewNetworkFromSelectedSites(originalNetwork, null, 2, 1, 1);

            // Copy and selection are matched through Site, not through the network-site entries.
            var toKeep = subnetwork.SortedNetworkSites.Where(s => selectedSites.Contains(s.Site)).ToList();

            var toDelete = subnetwork.SortedNetworkSites.Except(toKeep).ToList();
            var sitesToRemove = toDelete.Select(n => n.Site).ToList();

            var config = new NetworkConfiguration(subnetwork);
            config.Load();

            /* Delete not needed sites */
            var configToRemove = config.Sites.Where(c => sitesToRemove.Contains(c.Site)).ToList();
            // The removal list is materialized first, so removing sites from config.Sites inside
            // the loop does not disturb the enumeration.
            int total = configToRemove.Count();

            for (int cont = 0; cont < total; cont++)
            {
                var nws = configToRemove[cont];
                // Passing false for defaultConfiguration makes the removal use the copy's
                // configuration and network instead of the dialog's own.
                RemoveSiteFromNetwork(nws, false, false, config, subnetwork);
            }

            config.SaveChanges();
            resetZIndexes(subnetwork);
            // With isSubNetwork true this call never sets DialogEdited; it is set unconditionally
            // just below.
            InitiateNetworkSiteData(config.Network, true);
            config.ModifyCoordinationOption();
            subnetwork.Name = SubNetworkName;
            DialogEdited = true;

            return subnetwork;
        }

        /// <summary>
        /// Queues for deletion the CCG of the matching network site, unless it is already queued,
        /// and every route through that site not already queued, ordered by Position. These
        /// deletions take effect when the configuration saves. The site entry is removed from the
        /// configuration even when no network site matches. If the configuration is null after
        /// defaults are applied, the call changes nothing.
        /// </summary>
        private void RemoveSiteFromNetwork(NetworkConfigurationSite configurationSite, bool displayMessage = true, bool defaultConfiguration = true, NetworkConfiguration configuration = null, Network network = null)
        {
            if (network == null) network = Network;

            NetworkCCG networkCCG = null;
            NetworkSite networkSite = network.NetworkSites.FirstOrDefault(nws => nws.Site == configurationSite.Site);

            // With defaultConfiguration true the configuration argument is ignored and the
            // dialog's Configuration is used.
            if (defaultConfiguration)
                configuration = Configuration;

            if (configuration == null) return;

            if (networkSite != null)
            {
                if (networkSite.NetworkCCG != null && !configuration.CCGsToDeleteOnSave.Contains(networkSite.NetworkCCG))
                    networkCCG = networkSite.NetworkCCG;

                /* Connecting routes */
                Route[] routes = networkSite.RouteNwSites.Select(rs => rs.Route).Distinct().OrderBy(r => r.Position).ToArray().Except(configuration.RoutesToDeleteOnSave).ToArray();

                if (networkCCG != null)
                    configuration.CCGsToDeleteOnSave.Add(networkCCG);

                int cont;
                Route route;
                for (cont = 0; cont < routes.Length; cont++)
                {
                    route = routes[cont];
                    configuration.RoutesToDeleteOnSave.Add(route);
                }
            }

            configuration.Sites.Remove(configurationSite);
        }

        /// <summary>
        /// A null SelectedSites passes. Only an empty, non-null selection blocks acceptance with an
        /// error box.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            if (SelectedSites != null && SelectedSites.Count() == 0)
            {
                string message = "There must be at least one Network Site selected in the cloned Network.";

                ShowErrorMessage(message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Any non-empty selection marks the dialog as edited before the base closing logic runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (SelectedSites != null && SelectedSites.Count() > 0)
                DialogEdited = true;

            base.OnClosing(e);
        }

        /// <summary>
        /// Adds to foundSites the sites of sitesInCCG reachable from site through
        /// Configuration.Links, one level per recursive call. foundSites is shared across calls, so
        /// a site is added and expanded only once. Neighbours are gathered before the depth check,
        /// so a call at maxDepth still adds its direct neighbours. With currentDepth 0 and maxDepth
        /// 1, sites up to two links away are found.
        /// </summary>
        private void SearchConnectedCCGSites(Site site, List<Site> sitesInCCG, List<Site> foundSites, int currentDepth, int maxDepth)
        {
            List<Site> sitesFound = new List<Site>();
            foreach (var link in Configuration.Links)
            {
                Site site2 = null;
                if (link.Leg1.Site == site)
                {
                    site2 = link.Leg2.Site;
                }
                else if (link.Leg2.Site == site)
                {
                    site2 = link.Leg1.Site;
                }
                // Links whose two legs belong to the same site are skipped.
                if (site2 != null && site2 != site)
                {
                    if (sitesInCCG.Contains(site2) && !foundSites.Contains(site2))
                    {
                        foundSites.Add(site2);
                        sitesFound.Add(site2);
                    }
                }
            }

            if (currentDepth >= maxDepth)
            {
                return;
            }

            foreach (var site3 in sitesFound)
            {
                SearchConnectedCCGSites(site3, sitesInCCG, foundSites, currentDepth + 1, maxDepth);
            }
        }
        #endregion

        /// <summary>
        /// The new network is not built inside this call. The started thread sends that work to the
        /// dispatcher, and the base accept logic runs right after the thread starts.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            var originalNetwork = Network;
            createDispatchDelegateCreatingSubNetwork(originalNetwork);
            base.DoAcceptChanges();
        }

        private void createDispatchDelegateCreatingSubNetwork(Network originalNetwork)
        {
            // The listbox items and IsCloneNetworkWithSites are read here on the UI thread. The
            // worker only uses these captured copies, since dispatcher-bound objects cannot be
            // read from another thread.
            var selectedNetworkConfigSites = this.listboxNetworkSites.Items.Cast<NetworkConfigurationSite>().ToList();
            Network subNetwork = null;
            bool isCloneNetworkWithSites = IsCloneNetworkWithSites;

            /* Subnetwork creation's thread */
            ThreadStart delegat = delegate ()
            {
                // Dispatcher.Invoke blocks the worker until each step finishes, so the
                // notification, the build and the clone run on the UI thread in that order.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate
                {
                    originalNetwork.Project.NotifySubNetworkAdding(this.SubNetworkName);
                }));

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
                {
                    Network n = null;
                    try
                    {
                        n = subNetwork = this.AddNewSubsetNetwork(originalNetwork, selectedNetworkConfigSites);

                        if (!isCloneNetworkWithSites)
                            n.NetworkFolder.NotifySortedNetworksChanged();
                    }
                    finally
                    {
                        // The creation event is raised even if the build throws; in that case the
                        // name, position and network passed are null. In clone mode this event is
                        // skipped, because the copy is deleted after cloning.
                        if (!isCloneNetworkWithSites)
                            originalNetwork.Project.RaiseProjectEvent(enumSIProjectEventType.NetworkCreate, n?.Name, n?.Position, n);
                    }
                }));

                if (isCloneNetworkWithSites)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
                    {
                        Network clone = null;
                        try
                        {
                            clone = subNetwork.Project.CloneNetworkWithSites(subNetwork, null, 1, 0, 1, default(enumSIIDSeparatorOptions), false);
                        }
                        finally
                        {
                            // The clone's creation event is raised and the intermediate copy is
                            // deleted whether or not cloning succeeds.
                            subNetwork.Project.RaiseProjectEvent(enumSIProjectEventType.NetworkCreate, clone?.Name, clone?.Position, clone);
                            subNetwork.Project.DeleteNetwork(subNetwork, enumSIProjectEventType.NetworkDeleted);
                        }
                    }));
                }
            };
            // AboveNormal priority applies to the worker thread only; the work it sends runs at
            // the given dispatcher priorities.
            new Thread(delegat) { Name = "Clone Network", Priority = System.Threading.ThreadPriority.AboveNormal }.Start();
        }

        /// <summary>
        /// Copies each canvas link's ZIndex and short-section flag onto the leg connection that
        /// joins its two legs in either direction. Unlike RefreshNetworkLinks, reversed connections
        /// match here too. Nothing is copied when the canvas or the network has no links.
        /// </summary>
        private void resetZIndexes(Network network = null)
        {
            if (network == null) network = Network;

            var nwSites = network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));

            var configLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();

            if (configLinks.Any() && nwSites.Any())
            {
                foreach (var link in configLinks)
                {
                    var connection = nwSites.FirstOrDefault(c => c.NetworkLeg1.Leg == link.ApproachLeg && c.NetworkLeg2.Leg == link.ExitLeg || c.NetworkLeg2.Leg == link.ApproachLeg && c.NetworkLeg1.Leg == link.ExitLeg);
                    if (connection != null)
                    {
                        connection.ZIndex = link.ZIndex;
                        connection.IsShortNetworkSection = link.IsShortNetworkSection;
                    }
                }
            }
        }

        #region Dialog events
        /// <summary>
        /// Runs once the window handle exists, which the native style calls need. It also resizes
        /// the template's first two columns, switches the canvas to selection-only mode and loads
        /// the configuration created when Network was set, so Configuration must already be
        /// non-null here.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            /* Remove the minimize box */
            var hwnd = new WindowInteropHelper(this).Handle;
            // Reads the native window long at index -16 and writes it back with the single bit in
            // the mask cleared, leaving every other bit unchanged.
            var value = GetWindowLong(hwnd, -16);
            SetWindowLong(hwnd, -16, (int)(value & ~0x00020000L));

            // The template must contain a Grid named rootGrid with at least two column
            // definitions.
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);

            if (configurationControl != null)
                configurationControl.IsSelectionOnlyMode = true;

            Configuration.Load();
        }
        #endregion

        #region Network Configuration

        /// <summary>
        /// Both network checks set networkChanged through ref when they alter the network. A change
        /// marks the dialog as edited only for the dialog's own network, not for a subnetwork.
        /// </summary>
        private void InitiateNetworkSiteData(Network network = null, bool isSubNetwork = false)
        {
            bool networkChanged = false;

            if (network == null) network = Network;

            network.InitiateCoordinatedOption(ref networkChanged);
            network.CheckReferenceSiteOrCCG(ref networkChanged);

            if (networkChanged && !isSubNetwork)
            {
                DialogEdited = true;
            }
        }

        #endregion

        #region User messages

        /// <summary>Displays a confirmation message box with "Yes" and "No" buttons.
        /// </summary>
        /// <returns>An enum value indicating which of the two buttons was clicked.</returns>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
        {
            // msg is a resource key looked up in the application resources; a missing key gives
            // the dialog null text.
            var uc_dialog_q = new DoNotShowAgainMsgDialog(System.Windows.Application.Current.TryFindResource(msg) as string);
            uc_dialog_q.Owner = this;
            uc_dialog_q.ShowCancelButton = false;
            uc_dialog_q.ShowApplyButton = false;
            uc_dialog_q.ShowOKButton = false;
            uc_dialog_q.ShowYesButton = true;
            uc_dialog_q.ShowNoButton = true;
            uc_dialog_q.ShowDialog();
            // showMsg receives the dialog's do-not-show-again state, and the return value is the
            // button that was pressed.
            showMsg = uc_dialog_q.ShowConfirmationMsg;

            return uc_dialog_q.ButtonClicked;
        }

        /// <summary>Displays a warning message box with an OK button and warning icon.
        /// </summary>
        /// <param name="message">The text to appear in the message box</param>
        private void ShowWarningMessage(string message)
        {
            // The box is owned by the main window rather than this dialog; a missing caption
            // resource gives a null caption.
            MessageBox.Show(Application.Current.MainWindow, message, TryFindResource("msgboxtextWarningCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>Displays an error message box with an OK button and error icon.
        /// </summary>
        /// <param name="message">The text to appear in the message box</param>
        private void ShowErrorMessage(string message)
        {
            // Same ownership and caption lookup as the warning box, with an error icon.
            MessageBox.Show(Application.Current.MainWindow, message, TryFindResource("msgboxtextErrorCaption") as string,
                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #endregion

        #region Dialog events
        /// <summary>
        /// Ctrl plus the mouse wheel zooms the canvas in steps of 0.1, kept between 0.3 and 2;
        /// without Ctrl the event is left for normal scrolling. Example: 1.95 scrolled up gives
        /// 2.05, clamped to 2, and 0.35 scrolled down gives 0.25, clamped to 0.3. This changes the
        /// canvas control's Scale, not the dialog's own Scale property.
        /// </summary>
        private void dialog_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                return;

            e.Handled = true;

            double step = 0.1;
            if (e.Delta > 0)
            {
                if ((configurationControl.Scale + step) <= 2)
                    configurationControl.Scale += step;
                else
                    configurationControl.Scale = 2;
            }
            else
            {
                if (configurationControl.Scale - step >= 0.3)
                    configurationControl.Scale -= step;
                else
                    configurationControl.Scale = 0.3;
            }
        }
        #endregion

        #region Resize controlling
        /// <summary>
        /// Win32 window-long accessors called from dialog_Loaded; they read and write 32-bit
        /// values.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);
        #endregion
    }
}
