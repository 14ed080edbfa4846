/*
 * Keeps the project summary tab subscribed to output-change events from the entities it shows.
 * Each collection-change handler receives the dependency-property change arguments. It detaches
 * its handler from every item in the old collection, then attaches it to the items of the current
 * property value, so a replaced collection stops notifying the tab. The tab also refreshes its
 * licence category title and takes focus on a mouse press.
 */
using System.Windows.Input;
using System.Windows;
using AlroVex.SI.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Threading;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.TabItems
{
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        void SitesPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
                  // OldValue is null on first assignment, so there is nothing to unsubscribe yet.
                  if (args.OldValue != null)
            {
                // The as-cast gives null when the old value is not a Site sequence, and the check
                // below then skips it.
                IEnumerable<Site> sites = args.OldValue as IEnumerable<Site>;
              
				if (sites != null && sites.Any())
                    foreach (Site site in sites)
                        site.OutputsetChanged -= ProjectSummary_SiteOutputChanged;
            }

            // Sites already holds the new value here. A site found in both the old and new
            // collections is detached first and then reattached, so it ends up with one
            // subscription rather than two.
            if (Sites != null && Sites.Any())
            {
                foreach (Site site in Sites)
                  site.OutputsetChanged += ProjectSummary_SiteOutputChanged;
            }
        }
        void NetworksPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
         
              if (args.OldValue != null)
            {
            IEnumerable<SI.Data.Network> networks = args.OldValue as IEnumerable<SI.Data.Network>;

                if (networks != null && networks.Any())
                    foreach (SI.Data.Network network in networks)
                        network.NetworkOutputChanged -= ProjectSummary_NetworkOutputChanged;
            }

            if (Networks != null && Networks.Any())
            {
                foreach (SI.Data.Network network in Networks)
                 network.NetworkOutputChanged += ProjectSummary_NetworkOutputChanged;
            }
        }
        void RoutesPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        
              if (args.OldValue != null)
            {
            IEnumerable<SI.Data.Route> Routes = args.OldValue as IEnumerable<SI.Data.Route>;
                
				if (Routes != null && Routes.Any())
                    foreach (SI.Data.Route route in Routes)
                        route.RouteOutputChanged -= ProjectSummary_RouteOutputChanged;
            }

            if (Routes != null && Routes.Any())
            {
                foreach (SI.Data.Route route in Routes)
                 route.RouteOutputChanged += ProjectSummary_RouteOutputChanged;
            }
        }
        void NetworkSitesPropertyChanged(DependencyPropertyChangedEventArgs args)
        { 

              if (args.OldValue != null)
            {
            IEnumerable<NetworkSite> networksites = args.OldValue as IEnumerable<NetworkSite>;
             if (networksites != null && networksites.Any())
                {
                    foreach (NetworkSite networkSite in networksites)
                        networkSite.OutputsetChanged -= ProjectSummary_NetworkSiteOutputChanged;
                }
            }

            if(NetworkSites != null && NetworkSites.Any())
            {
                foreach (NetworkSite networkSite in NetworkSites)
                {
                    networkSite.OutputsetChanged += ProjectSummary_NetworkSiteOutputChanged;
                }
            }
        }
        public override void updateLicenceCategoryTitle()
        {
            // The text block is found by its XAML name; if that name is missing or is not a
            // TextBlock, null is passed on.
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as TextBlock);
        }


        /// <summary>
        /// A mouse press anywhere on the document moves focus back to the tab's content.
        /// </summary>
        void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusOnContent();
        }
    }
}
