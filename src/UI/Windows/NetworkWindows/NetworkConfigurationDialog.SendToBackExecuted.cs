using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        private void commandSendToBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is NetworkLink)
            {
                var link = e.Parameter as NetworkLink;
                var allSites = configurationControl.canvas.Children.OfType<SiteControl>().ToList();
                var otherLinks = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .Where(l => l != link).ToList();
                var linkSites = configurationControl.canvas.Children.OfType<SiteControl>()
                    .Where(s => link.IsConnectedTo(s)).ToList();
                var allParentChildLinkPoint1 = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>().ToList();
                var allParentChildLinkPoint2 = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>().ToList();
                // The lowest index among all other links and sites sets where the chosen item
                // goes. With no items at all, it falls back to 1. Link points are not counted
                // here.
                var minSite = allSites.Count > 0 ? allSites.Min(s => s.ZIndexSiteControl) : 1;
                // For example, if the other items' lowest index is 5, the link lands at 4. If it
                // is 1, everything else is shifted up first and the link takes 1.
                var iMin = Math.Min(otherLinks.Count > 0 ? otherLinks.Min(c => c.ZIndex) : 1, minSite);

                if (link == null)
                    return;

                // Only when the bottom slot 1 is taken is everything else pushed up by one, so 1
                // becomes free. If it is above 1, the others keep their indices.
                if (iMin == 1 && otherLinks.Count > 0)
                {
                    foreach (var otherLink in otherLinks)
                    {
                        otherLink.ZIndex += 1;
                        // The control index and the stored configuration index are raised together
                        // so the saved layout matches what is drawn.
                        otherLink.ConfigurationLink.ZIndex += 1;
                        Panel.SetZIndex(otherLink, otherLink.ZIndex);
                    }
                }

                if (iMin == 1 && allSites.Count > 0)
                {
                    foreach (var otherSite in allSites)
                    {
                        otherSite.ZIndexSiteControl += 1;
                        otherSite.ConfigurationSite.ZIndex += 1;
                        // We also need to set the ZIndex of the site within the Window so it actually takes effect
                        Panel.SetZIndex(otherSite, otherSite.ZIndexSiteControl);
                    }
                }

                // This includes the chosen link's own points. They are raised here but overwritten
                // with the bottom value further down.
                if (iMin == 1 && allParentChildLinkPoint1.Count > 0)
                {
                    foreach (var linkPoint1 in allParentChildLinkPoint1)
                    {
                        linkPoint1.ZIndex += 1;
                        // We also need to set the ZIndex of the linkPoint1 within the Window so it actually takes effect
                        Panel.SetZIndex(linkPoint1, linkPoint1.ZIndex);
                    }
                }

                if (iMin == 1 && allParentChildLinkPoint2.Count > 0)
                {
                    foreach (var linkPoint2 in allParentChildLinkPoint2)
                    {
                        linkPoint2.ZIndex += 1;
                        // We also need to set the ZIndex of the linkPoint2 within the Window so it actually takes effect
                        Panel.SetZIndex(linkPoint2, linkPoint2.ZIndex);
                    }
                }

                // The link's end sites get the same bottom value as the link. WPF draws equal
                // ZIndex values in child order, so among these tied items the canvas order decides
                // which shows on top.
                foreach (var site in linkSites)
                {
                    // iMin is never below 1 after the shift above, so the new value is at least 1.
                    site.ZIndexSiteControl = iMin > 1 ? iMin - 1 : 1;
                    site.ConfigurationSite.ZIndex = iMin > 1 ? iMin - 1 : 1;
                    var siteLinkPoint1 = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>()
                        .Where(p => p.ConfigurationLink.Leg1.Site == site.ConfigurationSite.Site).ToList();
                    var siteLinkPoint2 = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>()
                        .Where(p => p.ConfigurationLink.Leg2.Site == site.ConfigurationSite.Site).ToList();

                    foreach (var linkPoint1 in siteLinkPoint1)
                    {
                        // The link points of every link on this site go down with the site, not
                        // just those of the chosen link, so no point is left floating above its
                        // site.
                        linkPoint1.ZIndex = iMin > 1 ? iMin - 1 : 1;
                        // We also need to set the ZIndex of the linkPoint1 within the Window so it actually takes effect
                        Panel.SetZIndex(linkPoint1, iMin > 1 ? iMin - 1 : 1);
                    }

                    foreach (var linkPoint2 in siteLinkPoint2)
                    {
                        linkPoint2.ZIndex = iMin > 1 ? iMin - 1 : 1;
                        // We also need to set the ZIndex of the linkPoint2 within the Window so it actually takes effect
                        Panel.SetZIndex(linkPoint2, iMin > 1 ? iMin - 1 : 1);
                    }

                    // We also need to set the ZIndex of the site within the Window so it actually takes effect
                    Panel.SetZIndex(site, site.ZIndexSiteControl);
                }

                // The link, its stored configuration and both end points share one index. This
                // keeps the points from sitting above or below their own link.
                link.ZIndex = iMin > 1 ? iMin - 1 : 1;
                link.ConfigurationLink.ZIndex = iMin > 1 ? iMin - 1 : 1;
                link.NetworkLinkPoint1.ZIndex = iMin > 1 ? iMin - 1 : 1;
                link.NetworkLinkPoint2.ZIndex = iMin > 1 ? iMin - 1 : 1;

                // The points are set on the panel explicitly because they are separate canvas
                // children. Changing the link alone would not move them.
                Panel.SetZIndex(link.NetworkLinkPoint1, link.NetworkLinkPoint1.ZIndex);
                Panel.SetZIndex(link.NetworkLinkPoint2, link.NetworkLinkPoint2.ZIndex);
                Panel.SetZIndex(link, link.ZIndex);

                // Sites are refreshed before links, the same order used in the site branch below.
                configurationControl.RefreshSites();
                configurationControl.RefreshLinks();

                // This marks the layout as changed so the edit counts as unsaved.
                DialogEdited_Minor = true;

                // This keeps the link shown as selected, with pink approach and exit lines, once
                // the redraw is done.
                link.IsSelected = true;
                link.approachLine.Stroke = Brushes.Pink;
                link.exitLine.Stroke = Brushes.Pink;
            }
            else if (e.Parameter is SiteControl)
            {
                var site = e.Parameter as SiteControl;
                var otherSites = configurationControl.canvas.Children.OfType<SiteControl>()
                    .Where(s => s != site).ToList();
                var allLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
                var siteLinks = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .Where(l => l.IsConnectedTo(site)).ToList();
                var otherLinkPoint1 = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>()
                    .Where(p => p.ConfigurationLink.Leg1.Site != site.ConfigurationSite.Site).ToList();
                var otherLinkPoint2 = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>()
                    .Where(p => p.ConfigurationLink.Leg2.Site != site.ConfigurationSite.Site).ToList();
                var siteLinkPoint1 = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>()
                    .Where(p => p.ConfigurationLink.Leg1.Site == site.ConfigurationSite.Site).ToList();
                var siteLinkPoint2 = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>()
                    .Where(p => p.ConfigurationLink.Leg2.Site == site.ConfigurationSite.Site).ToList();
                // Here the chosen site is left out of the minimum while all links are counted. So
                // a site can only go as low as the lowest link or other site.
                var minSite = otherSites.Count > 0 ? otherSites.Min(s => s.ZIndexSiteControl) : 1;
                var iMin = Math.Min(allLinks.Count > 0 ? allLinks.Min(c => c.ZIndex) : 1, minSite);

                if (site == null)
                    return;

                // Every link is shifted, including the ones attached to this site. Those attached
                // links are reset to the bottom value further down.
                if (iMin == 1 && allLinks.Count > 0)
                {
                    foreach (var otherLink in allLinks)
                    {
                        otherLink.ZIndex += 1;
                        otherLink.ConfigurationLink.ZIndex += 1;
                        Panel.SetZIndex(otherLink, otherLink.ZIndex);
                    }
                }

                if (iMin == 1 && otherSites.Count > 0)
                {
                    foreach (var otherSite in otherSites)
                    {
                        otherSite.ZIndexSiteControl += 1;
                        otherSite.ConfigurationSite.ZIndex += 1;
                        // We also need to set the ZIndex of the site within the Window so it actually takes effect
                        Panel.SetZIndex(otherSite, otherSite.ZIndexSiteControl);
                    }
                }

                // Only points on other sites are shifted. Points on this site are set directly to
                // the bottom value next.
                if (iMin == 1 && otherLinkPoint1.Count > 0)
                {
                    foreach (var linkPoint1 in otherLinkPoint1)
                    {
                        linkPoint1.ZIndex += 1;
                        // We also need to set the ZIndex of the linkPoint1 within the Window so it actually takes effect
                        Panel.SetZIndex(linkPoint1, linkPoint1.ZIndex);
                    }
                }

                if (iMin == 1 && otherLinkPoint2.Count > 0)
                {
                    foreach (var linkPoint2 in otherLinkPoint2)
                    {
                        linkPoint2.ZIndex += 1;
                        // We also need to set the ZIndex of the linkPoint2 within the Window so it actually takes effect
                        Panel.SetZIndex(linkPoint2, linkPoint2.ZIndex);
                    }
                }

                foreach (var linkPoint1 in siteLinkPoint1)
                {
                    linkPoint1.ZIndex = iMin > 1 ? iMin - 1 : 1;
                    // We also need to set the ZIndex of the linkPoint1 within the Window so it actually takes effect
                    Panel.SetZIndex(linkPoint1, linkPoint1.ZIndex);
                }

                foreach (var linkPoint2 in siteLinkPoint2)
                {
                    linkPoint2.ZIndex = iMin > 1 ? iMin - 1 : 1;
                    // We also need to set the ZIndex of the linkPoint2 within the Window so it actually takes effect
                    Panel.SetZIndex(linkPoint2, linkPoint2.ZIndex);
                }

                // Links attached to the site are dropped to the same index as the site. This keeps
                // a link from drawing over the site it joins while the site sits under the rest.
                foreach (var link in siteLinks)
                {
                    link.ZIndex = iMin > 1 ? iMin - 1 : 1;
                    link.ConfigurationLink.ZIndex = iMin > 1 ? iMin - 1 : 1;
                    Panel.SetZIndex(link, link.ZIndex);
                }

                // The site, its links and its link points all end on one index, at least 1. For
                // example, if the lowest other index is 3, they all land on 2.
                site.ZIndexSiteControl = iMin > 1 ? iMin - 1 : 1;
                site.ConfigurationSite.ZIndex = iMin > 1 ? iMin - 1 : 1;
                // We also need to set the ZIndex of the site within the Window so it actually takes effect
                Panel.SetZIndex(site, site.ZIndexSiteControl);

                configurationControl.RefreshSites();
                configurationControl.RefreshLinks();

                DialogEdited_Minor = true;
            }
        }
    }
}
