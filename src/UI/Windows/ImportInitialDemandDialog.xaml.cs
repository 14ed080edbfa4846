/*
 * A WPF dialog that copies vehicle residual demand from another site's output into the target
 * Site's approach-lane initial demand. Setting Site builds two filtered candidate lists from the
 * project: isolated sites with output, and networks with output. Changing SelectFromOption or
 * SelectedNetwork rebuilds the list the site combobox shows and selects its first entry. On load
 * the radio buttons are enabled to match which lists have entries, and NoValidSourceSites is set.
 * On OK the chosen source is checked with validateSiteGeometry again before residual volumes are
 * copied lane by lane, paired by position.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class ImportInitialDemandDialog : AlroVex.SI.UI.Controls.GeneralPurposeModelDialog
    {
        /// <summary>
        /// The target site whose initial demand is overwritten; setting it runs
        /// SitePropertyChanged, which builds SourceSites and SourceNetworks. validateSiteGeometry
        /// and CopyVehResidualDemand both read it, so it must be set before the dialog is used.
        /// </summary>
        public static DependencyProperty SiteProperty =
           DependencyProperty.Register("Site", typeof(Site), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata((s, e) => ((ImportInitialDemandDialog)s).SitePropertyChanged(e)));

        public static DependencyProperty SelectedSiteProperty =
           DependencyProperty.Register("SelectedSite", typeof(Site), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata());

        public static DependencyProperty SelectedNetworkSiteProperty =
           DependencyProperty.Register("SelectedNetworkSite", typeof(NetworkSite), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata());

        /// <summary>
        /// A change rebuilds SourceNetworkSites through SelectedNetworkPropertyChanged.
        /// </summary>
        public static DependencyProperty SelectedNetworkProperty =
           DependencyProperty.Register("SelectedNetwork", typeof(Network), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata((s, e) => ((ImportInitialDemandDialog)s).SelectedNetworkPropertyChanged(e)));

        public static DependencyProperty SourceSitesProperty =
           DependencyProperty.Register("SourceSites", typeof(IEnumerable<Site>), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata());

        public static DependencyProperty SourceNetworkSitesProperty =
           DependencyProperty.Register("SourceNetworkSites", typeof(IEnumerable<NetworkSite>), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata());

        public static DependencyProperty SourceNetworksProperty =
           DependencyProperty.Register("SourceNetworks", typeof(IEnumerable<Network>), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata());

        /// <summary>
        /// Holds an enumSIUIDataComparisonSelectFromOptions value as an int and defaults to
        /// NotSelected. Only NetworkSites and SiteFile do any work in
        /// SelectFromOptionPropertyChanged.
        /// </summary>
        public static DependencyProperty SelectFromOptionProperty =
           DependencyProperty.Register("SelectFromOption", typeof(int), typeof(ImportInitialDemandDialog),
                                        new PropertyMetadata((int)enumSIUIDataComparisonSelectFromOptions.NotSelected,
                                                             (s, e) => ((ImportInitialDemandDialog)s).SelectFromOptionPropertyChanged(e)));

        /// <summary>
        /// Changes to this flag also run SelectFromOptionPropertyChanged, which rebuilds the list
        /// for whatever SelectFromOption currently holds.
        /// </summary>
        public static DependencyProperty NoValidSourceSitesProperty =
            DependencyProperty.Register("NoValidSourceSites", typeof(bool), typeof(ImportInitialDemandDialog),
                                         new PropertyMetadata(false, (s, e) => ((ImportInitialDemandDialog)s).SelectFromOptionPropertyChanged(e)));

        /// <summary>
        /// Simple constructor, with no arguments
        /// </summary>
        public ImportInitialDemandDialog()
        {
            // Creates the named controls such as comboboxSites, which the property-changed
            // callbacks use, so Site should be assigned only after this has run.
            this.InitializeComponent();
        }

        ///--- Properties ---

        public Site Site { get { return (Site)GetValue(SiteProperty); } set { SetValue(SiteProperty, value); } }

        /// <summary>
        /// The isolated-site choice that commandOk_Executed reads when the isolated radio button is
        /// checked.
        /// </summary>
        public Site SelectedSite { get { return (Site)GetValue(SelectedSiteProperty); } set { SetValue(SelectedSiteProperty, value); } }

        /// <summary>
        /// The network-site choice used when the network radio button is checked; its Site is
        /// validated and its SiteOutputset supplies the demand.
        /// </summary>
        public NetworkSite SelectedNetworkSite { get { return (NetworkSite)GetValue(SelectedNetworkSiteProperty); } set { SetValue(SelectedNetworkSiteProperty, value); } }

        public Network SelectedNetwork { get { return (Network)GetValue(SelectedNetworkProperty); } set { SetValue(SelectedNetworkProperty, value); } }

        public IEnumerable<Site> SourceSites { get { return (IEnumerable<Site>)GetValue(SourceSitesProperty); } set { SetValue(SourceSitesProperty, value); } }

        public IEnumerable<NetworkSite> SourceNetworkSites { get { return (IEnumerable<NetworkSite>)GetValue(SourceNetworkSitesProperty); } set { SetValue(SourceNetworkSitesProperty, value); } }

        public IEnumerable<Network> SourceNetworks { get { return (IEnumerable<Network>)GetValue(SourceNetworksProperty); } set { SetValue(SourceNetworksProperty, value); } }

        public int SelectFromOption { get { return (int)GetValue(SelectFromOptionProperty); } set { SetValue(SelectFromOptionProperty, value); } }

        public bool NoValidSourceSites { get { return (bool)GetValue(NoValidSourceSitesProperty); } set { SetValue(NoValidSourceSitesProperty, value); } }

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Without a project, both source lists keep their previous values, which start as
            // null.
            if (Site is not null && Site.Project is not null)
            {
                // A candidate must not be the target itself (compared by reference), must have an
                // output set, and must pass the geometry check. Where is deferred, so each later
                // Any, Count or First runs this filter again.
                SourceSites = Site.Project.SortedSites.Where<Site>(s => !ReferenceEquals(s, Site) && s.HasOutputset && validateSiteGeometry(s));

                // A network qualifies only if it has output, its output is compatible and it has
                // at least two network sites.
                SourceNetworks = Site.Project.SortedNetworks.Where<Network>(n => { return n.HasNetworkOutput && n.IsOutputDataCompatible && n.NetworkSites.Count > 1; });
            }

            // A dependency property callback fires only when the value changes, so the first Site
            // assignment moves the value from NotSelected to SiteFile and runs
            // SelectFromOptionPropertyChanged.
            SelectFromOption = (int)enumSIUIDataComparisonSelectFromOptions.SiteFile;

            if (SourceSites is not null && SourceSites.Any())
            {
                comboboxSites.IsEnabled = true;
            }
            else
            {
                comboboxSites.IsEnabled = false;
            }

            if (SourceNetworks is not null && SourceNetworks.Any())
            {
                // Setting SelectedNetwork runs SelectedNetworkPropertyChanged, which fills
                // SourceNetworkSites for this network.
                SelectedNetwork = SourceNetworks.First();
            }
        }

        protected virtual void SelectedNetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (SelectedNetwork != null)
            {
                // A network site is offered only if it has its own SiteOutputset and its
                // underlying Site matches the target geometry.
                SourceNetworkSites = SelectedNetwork.SortedNetworkSites.Where<NetworkSite>(s => { if (s.SiteOutputset is null) { return false; } return validateSiteGeometry(s.Site); });
            }
            else
            {
                SourceNetworkSites = null;
            }

            if (SourceNetworkSites is null)
            {
                comboboxSites.IsEnabled = false;
            }
            else if (SourceNetworkSites.Count() == 0)
            {
                comboboxSites.IsEnabled = false;
            }
            else
            {
                // Preselects the first valid network site so OK has a source without any further
                // user action.
                SelectedNetworkSite = SourceNetworkSites.FirstOrDefault();
                comboboxSites.IsEnabled = true;
            }
        }

        /// <summary>
        /// Refreshes the source lists and the selection when the select-from option changes.
        /// </summary>
        /// <param name="e">Dependency property changed event arguments.</param>  
        private void SelectFromOptionPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch ((enumSIUIDataComparisonSelectFromOptions)SelectFromOption)
            {
                case enumSIUIDataComparisonSelectFromOptions.NetworkSites:
                    if (SourceNetworks is not null)
                    {
                        // Each switch to network mode resets the selection to the first network.
                        // Setting it may already have rebuilt SourceNetworkSites through
                        // SelectedNetworkPropertyChanged, and the steps below rebuild that list
                        // again.
                        SelectedNetwork = SourceNetworks.FirstOrDefault();
                    }

                    if (SelectedNetwork != null)
                    {
                        SourceNetworkSites = SelectedNetwork.SortedNetworkSites.Where<NetworkSite>(s => { if (s.SiteOutputset is null) { return false; } return validateSiteGeometry(s.Site); });
                    }
                    else
                    {
                        SourceNetworkSites = null;
                    }

                    if (SourceNetworkSites is not null)
                    {
                        if (SourceNetworkSites.Count() == 0)
                        {
                            comboboxSites.IsEnabled = false;
                        }
                        else
                        {
                            SelectedNetworkSite = SourceNetworkSites.FirstOrDefault();
                            comboboxSites.IsEnabled = true;
                        }
                    }
                    else
                    {
                        comboboxSites.IsEnabled = false;
                    }

                    break;

                case enumSIUIDataComparisonSelectFromOptions.SiteFile:
                    // Applies the same filter as SitePropertyChanged, here written as early
                    // returns, and then preselects the first match.
                    SourceSites = Site.Project.SortedSites.Where<Site>(s => { if (ReferenceEquals(s, Site)) { return false; } if (s.HasOutputset is false) { return false; } return validateSiteGeometry(s); });

                    if (SourceSites is not null)
                    {
                        if (SourceSites.Count() == 0)
                        {
                            comboboxSites.IsEnabled = false;
                        }
                        else
                        {
                            SelectedSite = SourceSites.FirstOrDefault();
                            comboboxSites.IsEnabled = true;
                        }
                    }
                    else
                    {
                        comboboxSites.IsEnabled = false;
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only if the source has compatible output, the same driving side, the same
        /// units and the same number of existing legs. Legs are paired by position in
        /// SortedExistingLegs and must match in orientation, leg geometry, lane count and the
        /// IsApproachLane flag of each lane. For example, a four-leg target against a three-leg
        /// source fails at the leg count check.
        /// </summary>
        private bool validateSiteGeometry(Site sourceSite)
        {
            Site existingSite = Site;
            int nLegsInExistingSite, nLegsInApprSite;
            int nLanesInExistingSite;

            if (sourceSite.IsOutputDataCompatible == false)
                return false;

            if (existingSite.Driveonleft != sourceSite.Driveonleft)
                return false;

            if (existingSite.Units != sourceSite.Units)
                return false;

            nLegsInExistingSite = existingSite.SortedExistingLegs.Count();
            nLegsInApprSite = sourceSite.SortedExistingLegs.Count();

            if (nLegsInApprSite != nLegsInExistingSite)
                return false;

            // Each property is checked in its own pass over the legs, and the first mismatch
            // returns false.
            for (int i = 0; i < nLegsInExistingSite; i++)
            {
                if (existingSite.SortedExistingLegs.ElementAt(i).Orientation != sourceSite.SortedExistingLegs.ElementAt(i).Orientation)
                    return false;
            }

            for (int i = 0; i < nLegsInExistingSite; i++)
            {
                if (existingSite.SortedExistingLegs.ElementAt(i).LegGeometry != sourceSite.SortedExistingLegs.ElementAt(i).LegGeometry) 
                    return false;
            }

            for (int i = 0; i < nLegsInExistingSite; i++)
            {
                // Equal lane counts per leg make index j valid for the source in the lane loop
                // below.
                if (existingSite.SortedExistingLegs.ElementAt(i).SortedLanes.Count() != sourceSite.SortedExistingLegs.ElementAt(i).SortedLanes.Count())
                    return false;
            }

            for (int i = 0; i < nLegsInExistingSite; i++)
            {
                nLanesInExistingSite = existingSite.SortedExistingLegs.ElementAt(i).SortedLanes.Count();

                for (int j = 0; j < nLanesInExistingSite; j++)
                {
                    if (existingSite.SortedExistingLegs.ElementAt(i).SortedLanes.ElementAt(j).IsApproachLane != sourceSite.SortedExistingLegs.ElementAt(i).SortedLanes.ElementAt(j).IsApproachLane)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the source's most recent output set for an isolated site, or the network site's
        /// SiteOutputset for a network site. Approach lane j of target leg i receives the residual
        /// demand of output approach lane j of output leg i. For example, a leg with two approach
        /// lanes reads output lanes 0 and 1 of the same leg index.
        /// </summary>
        private void CopyVehResidualDemand(Site sourceSite, bool isNetworkSiteChosen, NetworkSite sourceNetworkSite = null)
        {
            Site thisSite = Site;
            Outputset Outputset = null;

            int noLegs = thisSite.SortedExistingLegs.Count();

            if (isNetworkSiteChosen == false)
            {
                Outputset = sourceSite.Outputset_Mostrecent;
            }
            else if (sourceNetworkSite != null)
            {
                Outputset = sourceNetworkSite.SiteOutputset;
            }

            for (int i = 0; i < noLegs; i++)
            {
                int approachLaneNum = thisSite.SortedExistingLegs.ElementAt(i).SortedApproachLanes.Count();

                for (int j = 0; j < approachLaneNum; j++)
                {
                    thisSite.SortedExistingLegs.ElementAt(i).SortedApproachLanes.ElementAt(j).LaneApproach.Initial_demand_vol = Outputset.SortedOutput_legs.ElementAt(i).SortedOutputApproachLanes.ElementAt(j).Residual_demand_vol;
                }
            }
        }

        private void DisplayErrorMessage(string message)
        {
            // The argument is a resource key, not display text; the caption is also looked up as a
            // resource.
            string errorMessage = TryFindResource(message) as string;
            MessageBox.Show(errorMessage, TryFindResource("dialogSiteGeometryValidationErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Picks the source from whichever radio button is checked, then validates it, copies
        /// demand and closes with DialogResult true.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Site thisSite = null;

            if (radioBtnSelectFromIsolated.IsChecked == true)
            {
                thisSite = SelectedSite;
            }
            else if (radioBtnSelectFromNetwork.IsChecked == true && SelectedNetworkSite is not null)
            {
                thisSite = SelectedNetworkSite.Site;
            }

            // Placed before the null check, so when no valid source exists the dialog closes with
            // false and shows no error message.
            if (NoValidSourceSites)
            {
                DialogResult = false;
                Close();
                return;
            }

            if (thisSite is null)
            {
                DisplayErrorMessage("dialogSiteGeometryValidationErrorContent2");
                return;
            }

            // Geometry is checked again even though the lists were already filtered by the same
            // test.
            if (!validateSiteGeometry(thisSite))
            {
                DisplayErrorMessage("dialogSiteGeometryValidationErrorContent");
                return;
            }

            if (radioBtnSelectFromNetwork.IsChecked == true)
            {
                // Passes the network site so the copy reads its SiteOutputset rather than the
                // site's most recent output set.
                CopyVehResidualDemand(thisSite, true, SelectedNetworkSite);
            }
            else if (radioBtnSelectFromIsolated.IsChecked == true)
            {
                CopyVehResidualDemand(thisSite, false);
            }

            this.DialogResult = true;
            this.Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Enables only the radio buttons whose list has entries; with networks but no isolated
        /// sites, network mode is forced on.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (SourceNetworks.IsNullOrEmpty())
            {
                radioBtnSelectFromNetwork.IsEnabled = false;
            }
            else if (SourceSites.IsNullOrEmpty())
            {
                radioBtnSelectFromNetwork.IsChecked = true;
                radioBtnSelectFromIsolated.IsEnabled = false;
            }

            // Stays true unless an isolated candidate exists or any site in any project network
            // has an output set and matching geometry. This check scans AllNetworks, not the
            // filtered SourceNetworks, so a network with a single site still counts here.
            NoValidSourceSites = true;

            if (!SourceSites.IsNullOrEmpty())
            {
                NoValidSourceSites = false;
            }
            else if (Site.Project.AllNetworks.SelectMany(n => n.SortedNetworkSites).Any(s => { if (s.SiteOutputset is not null) { return validateSiteGeometry(s.Site); } return false; }))
            {
                NoValidSourceSites = false;
            }
        }
    }
}
