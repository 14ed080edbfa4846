/*
 * Imports initial demand into the dialog's Network from another network's modelled results.
 * Assigning Network lists compatible source networks, gives every target site a distinct demand
 * position from 1 upwards, and shows the targets in that order. Choosing SelectedNetwork lists its
 * sites that have an output set. RefreshValidChecks pairs target and source sites by list index,
 * flags each target's geometry match and sets DoNetworksMatch; the up/down handlers change the
 * pairing by swapping demand positions. The OK command validates every pair again, then copies
 * each source approach lane's residual demand volume into the matching target lane's initial
 * demand, and the two site lists scroll together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
    {
    /// <summary>
    /// Logic for ImportInitialDemandNetworkDialog.xaml.
    /// </summary>
    public partial class ImportInitialDemandNetworkDialog : GeneralPurposeModelDialog
        {
        #region Public properties


        /// <summary>
        /// Setting Network runs NetworkPropertyChanged, which fills SourceNetworks and
        /// TargetNetworkSites and runs the match checks.
        /// </summary>
        public static DependencyProperty NetworkProperty = DependencyProperty.Register(
            name: "Network",
            propertyType: typeof(Network),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata(
                (s, e) => ((ImportInitialDemandNetworkDialog)s).NetworkPropertyChanged(e)
                )
            );

        /// <summary>
        /// Has no change callback; RefreshValidChecks writes it, and it is false only when some
        /// index-paired site fails validateSiteGeometry.
        /// </summary>
        public static DependencyProperty DoNetworksMatchProperty = DependencyProperty.Register(
            name: "DoNetworksMatch",
            propertyType: typeof(bool),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata()
            );

        /// <summary>
        /// Setting SelectedNetwork rebuilds SourceNetworkSites and reruns the match checks;
        /// commandOk also reads it directly for the import.
        /// </summary>
        public static DependencyProperty SelectedNetworkProperty = DependencyProperty.Register(
            name: "SelectedNetwork",
            propertyType: typeof(Network),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata(
                (s, e) => ((ImportInitialDemandNetworkDialog)s).SelectedNetworkPropertyChanged(e)
                )
            );

        public static DependencyProperty SelectedNetworkSiteProperty = DependencyProperty.Register(
            name: "SelectedNetworkSite",
            propertyType: typeof(Network),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata(
                (s, e) => ((ImportInitialDemandNetworkDialog)s).SelectedNetworkSitePropertyChanged(e)
                )
            );

        /// <summary>
        /// Holds the selected network's sites that have an output set, in sorted-site order, so
        /// entry i is compared with target entry i.
        /// </summary>
        public static DependencyProperty SourceNetworkSitesProperty = DependencyProperty.Register(
            name: "SourceNetworkSites",
            propertyType: typeof(IEnumerable<NetworkSite>),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata()
            );

        /// <summary>
        /// Ordered by NwSiteDemandPosition; each reorder assigns a new query, so the property value
        /// changes and bindings see the new order.
        /// </summary>
        public static DependencyProperty TargetNetworkSitesProperty = DependencyProperty.Register(
            name: "TargetNetworkSites",
            propertyType: typeof(IEnumerable<NetworkSite>),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata()
            );

        /// <summary>
        /// Filled by NetworkPropertyChanged with the networks of the same project that pass its
        /// compatibility filter.
        /// </summary>
        public static DependencyProperty SourceNetworksProperty = DependencyProperty.Register(
            name: "SourceNetworks",
            propertyType: typeof(IEnumerable<Network>),
            ownerType: typeof(ImportInitialDemandNetworkDialog),
            typeMetadata: new PropertyMetadata()
            );

        public Network Network 
            { 
            get 
                { 
                return (Network)GetValue(NetworkProperty); 
                } 
            set 
                { 
                SetValue(NetworkProperty, value); 
                }
            }

        public bool DoNetworksMatch 
            { 
            get 
                { 
                return (bool)GetValue(DoNetworksMatchProperty); 
                } 
            set 
                { 
                SetValue(DoNetworksMatchProperty, value); 
                }
            }

        public Network SelectedNetwork 
            { 
            get 
                { 
                return (Network)GetValue(SelectedNetworkProperty); 
                } 
            set 
                { 
                SetValue(SelectedNetworkProperty, value); 
                }
            }

        public Network SelectedNetworkSite 
            { 
            get 
                { 
                return (Network)GetValue(SelectedNetworkSiteProperty); 
                } 
            set 
                { 
                SetValue(SelectedNetworkSiteProperty, value); 
                }
            }

        public IEnumerable<NetworkSite> SourceNetworkSites 
            { 
            get 
                { 
                return (IEnumerable<NetworkSite>)GetValue(SourceNetworkSitesProperty); 
                } 
            set 
                { 
                SetValue(SourceNetworkSitesProperty, value); 
                }
            }

        public IEnumerable<NetworkSite> TargetNetworkSites 
            { 
            get 
                { 
                return (IEnumerable<NetworkSite>)GetValue(TargetNetworkSitesProperty); 
                } 
            set 
                { 
                SetValue(TargetNetworkSitesProperty, value); 
                }
            }

        public IEnumerable<Network> SourceNetworks 
            { 
            get 
                { 
                return (IEnumerable<Network>)GetValue(SourceNetworksProperty); 
                } 
            set 
                { 
                SetValue(SourceNetworksProperty, value); 
                }
            }

        #endregion

        #region Commands

        public static RoutedCommand
        MoveTargetUp = new RoutedCommand("MoveTargetUp", typeof(ImportInitialDemandNetworkDialog));

        public static RoutedCommand
        MoveTargetDown = new RoutedCommand("MoveTargetDown", typeof(ImportInitialDemandNetworkDialog));

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent builds the XAML tree, including the SourceNetworkSiteList and
        /// TargetNetworkSiteList elements the handlers below use.
        /// </summary>
        public ImportInitialDemandNetworkDialog()
            {
            InitializeComponent();
            }

        #endregion

        #region Events


        /// <summary>
        /// Method that updates the dependent properties when the <see cref="Network"/> property changes.
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> argument.</param>
        protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
            {
            // A null Network changes nothing, so any earlier lists stay in place.
            if (Network != null)
                {
                // Keeps only other networks with the same site count, drive side and units that
                // have network output; Where is lazy, so the filter runs again whenever
                // SourceNetworks is enumerated.
                SourceNetworks = Network.Project.SortedOutputCompatibleNetworks.Where(
                    n => n != Network
                    && n.NetworkSites.Count == Network.NetworkSites.Count
                    && n.DriveOnLeft == Network.DriveOnLeft
                    && n.Units == Network.Units
                    && n.HasNetworkOutput
                    );

                // Position 0 marks a site with no demand slot yet; the Any guard also keeps Max
                // from running on an empty site collection, where it would throw.
                if (Network.NetworkSites.Any(ns => ns.NwSiteDemandPosition == 0))
                    {
                    // Unslotted sites are appended after the current maximum in SortedNetworkSites
                    // order. Example: positions 2, 0, 5, 0 give the two zero sites 6 and 7.
                    int nextPosition = Network.NetworkSites.Max(ns => ns.NwSiteDemandPosition) + 1;
                    // ToList materialises the query before the loop writes the positions it
                    // filters on.
                    foreach (NetworkSite nw in Network.SortedNetworkSites.Where(ns => ns.NwSiteDemandPosition == 0).ToList())
                        {
                        nw.NwSiteDemandPosition = nextPosition++;
                        }

                    // The second pass closes gaps while keeping the order: continuing the example,
                    // 2, 5, 6, 7 become 1, 2, 3, 4. This renumbering runs only when some site had
                    // position 0.
                    int dempos = 1;
                    foreach (NetworkSite nw in Network.NetworkSites.OrderBy(ns => ns.NwSiteDemandPosition).ToList())
                        {
                        nw.NwSiteDemandPosition = dempos++;
                        }
                    }

                // The target list follows demand position, not the sorted-site order used for the
                // source network.
                TargetNetworkSites = Network.NetworkSites.OrderBy(ns => ns.NwSiteDemandPosition);

                // SourceNetworkSites may still be null here, in which case RefreshValidChecks only
                // resets DoNetworksMatch to true.
                RefreshValidChecks();
                }
            }


        /// <summary>
        /// Method that updates the dependent properties when the <see cref="SelectedNetwork"/> property changes.
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> argument.</param>
        protected virtual void SelectedNetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
            {
            if (SelectedNetwork != null)
                {
                // Sites without an output set are left out of the source list, so
                // RefreshValidChecks compares only sites that have one.
                SourceNetworkSites = SelectedNetwork.SortedNetworkSites.Where(s => s.SiteOutputset != null);
                }

            // Runs even when SelectedNetwork becomes null, against whatever SourceNetworkSites
            // still holds.
            RefreshValidChecks();
            // Regenerates the target list's items so the NwMatchOtherGeometry values just written
            // by RefreshValidChecks are shown.
            TargetNetworkSiteList.Items.Refresh();
            }

        /// <summary>
        /// Method that updates the dependent properties when the <see cref="SelectedNetworkSite"/> property changes.
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> argument.</param>
        protected virtual void SelectedNetworkSitePropertyChanged(DependencyPropertyChangedEventArgs e)
            {
            }


        /// <summary>
        /// Method that compares the "from"/source/selected network site geometry with that of the "to"/target network site.
        /// </summary>
        /// <param name="sourceSite">The source (selected) network site.</param>
        /// <param name="targetSite">The target network site.</param>
        /// <returns>True for a valid match of the source and target site geometry, false if the geometry doesn't match.</returns>
        private bool validateSiteGeometry(NetworkSite sourceSite, NetworkSite targetSite)
            {
            // Check drive side
            if (targetSite.Site.Driveonleft != sourceSite.Site.Driveonleft)
                {
                return false;
                }

            if (sourceSite.Site.Units != targetSite.Site.Units)
                {
                return false;
                }

            // Legs are paired by their index in SortedExistingLegs order on both sites.
            int targetNumLegs = targetSite.Site.SortedExistingLegs.Count();
            int sourceNumLegs = sourceSite.Site.SortedExistingLegs.Count();

            // Check number of legs
            if (targetNumLegs != sourceNumLegs)
                {
                return false;
                }

            // Check leg orientation
            for (int leg = 0; leg < targetNumLegs; leg++)
                {
                // The leg-count check above keeps each source ElementAt(leg) within range.
                if (targetSite.Site.SortedExistingLegs.ElementAt(leg).Orientation != sourceSite.Site.SortedExistingLegs.ElementAt(leg).Orientation)
                    {
                    return false;
                    }
                }

            // Check leg geometries
            for (int leg = 0; leg < targetNumLegs; leg++)
                {
                if (targetSite.Site.SortedExistingLegs.ElementAt(leg).LegGeometry != sourceSite.Site.SortedExistingLegs.ElementAt(leg).LegGeometry)
                    {
                    return false;
                    }
                }

            // Check number of lanes per leg
            for (int leg = 0; leg < targetNumLegs; leg++)
                {
                // Lane counts are checked for every leg before any lane is compared, so
                // ElementAt(lane) in the next loop is in range on both sites.
                if (targetSite.Site.SortedExistingLegs.ElementAt(leg).SortedLanes.Count() != sourceSite.Site.SortedExistingLegs.ElementAt(leg).SortedLanes.Count())
                    {
                    return false;
                    }
                }

            // Check approach and exit lanes match
            for (int leg = 0; leg < targetNumLegs; leg++)
                {
                int numLanes = targetSite.Site.SortedExistingLegs.ElementAt(leg).SortedLanes.Count();
                for (int lane = 0; lane < numLanes; lane++)
                    {
                    // Matching IsApproachLane at every index gives both sites the same number of
                    // approach lanes per leg, which CopyVehResidualDemand indexes in parallel.
                    // Example: a leg with approach, exit, approach fails against one with
                    // approach, approach, exit.
                    if (targetSite.Site.SortedExistingLegs.ElementAt(leg).SortedLanes.ElementAt(lane).IsApproachLane != sourceSite.Site.SortedExistingLegs.ElementAt(leg).SortedLanes.ElementAt(lane).IsApproachLane)
                        {
                        return false;
                        }
                    }
                }

            // Reached only when every check passed; the first failing check returns false without
            // testing the rest.
            return true;
            }

        /// <summary>
        /// Copies residual demand into initial demand for one site pair: for target leg i and
        /// approach lane j it reads Residual_demand_vol at output leg i and output approach lane j
        /// of the source site's output set. commandOk calls it only after validateSiteGeometry has
        /// passed for every pair.
        /// </summary>
        private void CopyVehResidualDemand(NetworkSite sourceSite, NetworkSite targetSite, bool isNetworkSiteChosen, NetworkSite sourceNetworkSite = null)
            {
            int numLegs = targetSite.Site.SortedExistingLegs.Count();
            Outputset? outputset = null;

            // The source site's output set supplies every volume written below.
            outputset = sourceSite.SiteOutputset;

            for (int leg = 0; leg < numLegs; leg++)
                {
                // Only approach lanes are counted, so exit lanes receive no demand and the lane
                // index runs over approach lanes on both sides.
                int numLanes = targetSite.Site.SortedExistingLegs.ElementAt(leg).SortedApproachLanes.Count();
                for (int lane = 0; lane < numLanes; lane++)
                    {
                    targetSite.Site.SortedExistingLegs.ElementAt(leg).SortedApproachLanes.ElementAt(lane).LaneApproach.Initial_demand_vol =
                        outputset.SortedOutput_legs.ElementAt(leg).SortedOutputApproachLanes.ElementAt(lane).Residual_demand_vol;
                    }
                }
            }

        /// <summary>
        /// Shows a site geometry validation error message.
        /// </summary>
        /// <param name="message">The resource key of the message text.</param>
        private void DisplayErrorMessage(string message)
            {
            // Both text and caption are resource keys; TryFindResource returns null for a missing
            // key instead of throwing.
            MessageBox.Show(
                TryFindResource(message) as string,
                TryFindResource("dialogSiteGeometryValidationErrorCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Error
                );
            }

        #endregion

        #region Event handlers

        /// <summary>
        /// Processes clicks on the OK (in this case, "Import") button.
        /// </summary>
        /// <param name="sender">The object that invoked this method (not used).</param>
        /// <param name="e">Contextual information accompanying the event (not used).</param>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            // Starts true and becomes DialogResult; it turns false on a missing network or any
            // geometry mismatch.
            bool result = true;

            // 1. Same number of sites? 
            // 2. Same geometry for all corresponding sites?
            // 3. Do matching sites contain the same number of approach lanes?

            if (SelectedNetwork == null || Network == null)
                {
                result = false;
                }
            else
                {
                // Targets are taken in demand-position order and sources in the source network's
                // sorted order, so the user's up/down moves decide which source site feeds each
                // target. Zip stops at the shorter sequence: with 4 targets and 3 sources only 3
                // pairs are checked and copied. ToList lets both loops walk the same pairs.
                var pairs = Network.NetworkSites.OrderBy(ns => ns.NwSiteDemandPosition).Zip(SelectedNetwork.SortedNetworkSites, (to, from) => new { to, from }).ToList();
                foreach (var sites in pairs)
                    {
                    NetworkSite? targetSite = sites.to;
                    NetworkSite? sourceSite = sites.from;

                        // Every pair is validated before any is copied, so a mismatch leaves all
                        // target sites' initial demand unchanged.
                        if (!validateSiteGeometry(sourceSite, targetSite))
                            {
                            // The first mismatch shows one message and ends the checks.
                            DisplayErrorMessage("dialogtextImportInitialDemandNetworkValidationErrorContent");
                            result = false;
                            break;
                            }
                        }

                if (result)
                    {
                    // Reached only when every pair passed validation.
                    foreach (var sites in pairs)
                        {
                        CopyVehResidualDemand(sites.from, sites.to, false);
                        }
                    }
                }

            // Assigning DialogResult closes a window opened with ShowDialog, so the dialog also
            // closes after a failed check, returning false to the caller.
            DialogResult = result;
            }


        /// <summary>
        /// Processes clicks on the "Close" button.
        /// </summary>
        /// <param name="sender">The object that invoked this method (not used).</param>
        /// <param name="e">Contextual information accompanying the event (not used).</param>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            // False tells the caller that nothing was imported.
            DialogResult = false;
            Close();
            }


        /// <summary>
        /// Method invoked when the dialog loaded event fires.
        /// </summary>
        /// <param name="sender">The object that invoked this method (not used).</param>
        /// <param name="e">Contextual information accompanying the event (not used).</param>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
            {
            }

        /// <summary>
        /// Moves the selected target one slot earlier by swapping demand positions with its nearest
        /// predecessor, which changes the source site it is paired with.
        /// </summary>
        private void MoveTargetUp_Click(object sender, RoutedEventArgs e)
            {
            var nwSiteToMove = TargetNetworkSiteList.SelectedItem as NetworkSite;
            if (nwSiteToMove == null)
                {
                return;
                }

            // TargetNetworkSites is ascending, so the last site with a smaller position is the
            // immediate predecessor; the first site has none and nothing changes.
            var closestNwSiteBefore = TargetNetworkSites.LastOrDefault(nw => nw.NwSiteDemandPosition < nwSiteToMove.NwSiteDemandPosition);

            if (closestNwSiteBefore != null)
                {
                // Example: selected site at 3 and predecessor at 2; after the swap the selected
                // site holds 2 and the other holds 3.
                int posA = closestNwSiteBefore.NwSiteDemandPosition;
                closestNwSiteBefore.NwSiteDemandPosition = nwSiteToMove.NwSiteDemandPosition;
                nwSiteToMove.NwSiteDemandPosition = posA;

                // A new ordered query re-sorts the list and changes the property value so the list
                // rebinds.
                TargetNetworkSites = Network.NetworkSites.OrderBy(ns => ns.NwSiteDemandPosition);
                // Reselecting keeps repeated clicks moving the same site.
                TargetNetworkSiteList.SelectedItem = nwSiteToMove;
                // The pairing changed, so every match flag is recomputed.
                RefreshValidChecks();

                TargetNetworkSiteList.ScrollIntoView(nwSiteToMove);
                }
            }
        
        /// <summary>
        /// Sets each target's NwMatchOtherGeometry by comparing the i-th target with the i-th
        /// source site, and clears DoNetworksMatch if any pair fails. If either list is missing or
        /// their counts differ, it returns with DoNetworksMatch true and the per-site flags as they
        /// were.
        /// </summary>
        private void RefreshValidChecks()
            {
            DoNetworksMatch = true;

            if (TargetNetworkSites == null
                || SourceNetworkSites == null
                || TargetNetworkSites.Count() != SourceNetworkSites.Count())
                {
                return;
                }

            // Both lists are lazy queries, so each Count and ElementAt call enumerates them again.
            for (int i=0; i<TargetNetworkSites.Count(); i++)
                {
                NetworkSite target = TargetNetworkSites.ElementAt(i);
                NetworkSite source = SourceNetworkSites.ElementAt(i);
                target.NwMatchOtherGeometry = validateSiteGeometry(source, target);
                // Checking continues after a failure so every target gets its own flag.
                if (!target.NwMatchOtherGeometry)
                    {
                    DoNetworksMatch = false;
                    }
                }
            }

        /// <summary>
        /// Mirrors MoveTargetUp_Click, swapping the selected target with its nearest later site
        /// instead.
        /// </summary>
        private void MoveTargetDown_Click(object sender, RoutedEventArgs e)
            {
            var nwSiteToMove = TargetNetworkSiteList.SelectedItem as NetworkSite;
            if (nwSiteToMove == null)
                {
                return;
                }

            // FirstOrDefault on the ascending list gives the immediate successor; the last site
            // has none and nothing changes.
            var closestNwSiteAfter = TargetNetworkSites.FirstOrDefault(nw => nw.NwSiteDemandPosition > nwSiteToMove.NwSiteDemandPosition);

            if (closestNwSiteAfter != null)
                {
                #region pos 1234 5

                // Example: selected site at 4 and successor at 5; after the swap the selected site
                // holds 5 and the other holds 4.
                int posB = closestNwSiteAfter.NwSiteDemandPosition;
                closestNwSiteAfter.NwSiteDemandPosition = nwSiteToMove.NwSiteDemandPosition;
                nwSiteToMove.NwSiteDemandPosition = posB;

                // Re-sorts the list, restores the selection and recomputes the match flags, as in
                // the upward move.
                TargetNetworkSites = Network.NetworkSites.OrderBy(ns => ns.NwSiteDemandPosition);
                TargetNetworkSiteList.SelectedItem = nwSiteToMove;
                RefreshValidChecks();

                TargetNetworkSiteList.ScrollIntoView(nwSiteToMove);

                #endregion
                }
            }


        /// <summary>
        /// Method invoked when the scroll event is raised on a source or target network site listbox.
        /// </summary>
        /// <param name="sender">The listbox whose scroll position changed.</param>
        /// <param name="e">Contextual information accompanying the event (not used).</param>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
            {
            // Each ListBox's ScrollViewer is reached through its visual tree, taken as a Border
            // whose first child is the ScrollViewer.
            ScrollViewer? sourceScrollViewer = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(SourceNetworkSiteList, 0) as Border, 0) as ScrollViewer;
            ScrollViewer? targetScrollViewer = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(TargetNetworkSiteList, 0) as Border, 0) as ScrollViewer;

            // Whichever list scrolled drives the other to the same vertical offset, keeping paired
            // rows side by side.
            if (sender == SourceNetworkSiteList)
                {
                targetScrollViewer.ScrollToVerticalOffset(sourceScrollViewer.VerticalOffset);
                }
            else if (sender == TargetNetworkSiteList)
                {
                sourceScrollViewer.ScrollToVerticalOffset(targetScrollViewer.VerticalOffset);
                }
            }

        #endregion
        }
    }
