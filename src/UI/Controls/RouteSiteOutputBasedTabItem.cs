/*
 * Keeps a route-output tab tied to one NetworkSite held in a dependency property. Setting a site
 * takes Network from that site, then rebuilds the header and refills the report, in that order;
 * clearing the site only resets Network to null and returns.
 */
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Controls
{
    public class RouteSiteOutputBasedTabItem : RouteOutputBasedTabItem
    {
        public static readonly DependencyProperty NetworkSiteProperty = DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(RouteSiteOutputBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((RouteSiteOutputBasedTabItem)s).NetworkSitePropertyChanged(e)));

        public NetworkSite NetworkSite { get => (NetworkSite)GetValue(NetworkSiteProperty); set => SetValue(NetworkSiteProperty, value); }

        protected virtual void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // With no site, the header and report are left as they are, and only Network is
            // cleared.
            if (NetworkSite is null) { Network = null; return; }
            GetIcon(this);
            Network = NetworkSite.Network;
            UpdateHeader();
            PopulateReport();
        }

        internal override void UpdateHeader()
        {
            // Without a site, no header is built, so Header keeps its previous value.
            if (NetworkSite is null) return;
            // DataItem1 carries the site and DataItem2 stays null, so the header refers to the
            // site alone.
            Header = new TabHeaderViewModel()
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = GetIcon(this),
                McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                DataItem1 = NetworkSite,
                DataItem2 = null
            };
        }
    }
}
