/*
 * Handles two canvas commands for the network configuration dialog. One decides whether the site
 * input-dialog commands are enabled. The other raises a link or a site in the drawing order. Both
 * read the controls on configurationControl.canvas. Z-order is kept in two places: the control's
 * ZIndex property and the ZIndex of its configuration object. Panel.SetZIndex then applies the
 * value to the canvas, and an edit marks DialogEdited_Minor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using static AlroVex.SI.UI.Controls.ConfigurationControl;


namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for the network configuration dialog.
    /// </summary>
    public partial class NetworkConfigurationDialog : AlroVex.SI.UI.Controls.MasterNetworkBasedDialog
    {
        // event handlers

        private void commandNetworkSiteInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The site stays null unless the source is a list box item holding a
            // NetworkConfigurationSite, or a SiteControl with one. Any other source leaves the
            // command disabled.
            Site? site = null;

            if (e.OriginalSource is ListBoxItem item)
            {
                if (item.Content is NetworkConfigurationSite configSite)
                {
                    site = configSite.Site;
                }
            }
            else if (e.OriginalSource is SiteControl siteControl)
            {
                if (siteControl.ConfigurationSite is NetworkConfigurationSite configSite)
                {
                    site = configSite.Site;
                }
            }

            // A site is found only for those two sources, and it must also report compatible input
            // data.
            e.CanExecute = site != null && site.IsInputDataCompatible;
        }

        private void commandBringToFront_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // For a link, both end sites and every link end point attached to those sites are
            // lifted together with the link, above every other site.
            if (e.Parameter is NetworkLink link)  // move link
            {
                List<SiteControl> items = [.. configurationControl.canvas.Children.OfType<SiteControl>()];

                // The sites the link joins.
                List<SiteControl> sites = [.. configurationControl.canvas.Children.OfType<SiteControl>().Where(c => link.IsConnectedTo(c))];

                // Only links touching one of the end sites are counted here, and this list serves
                // just to find the current top value.
                List<NetworkLink> links = [.. configurationControl.canvas.Children.OfType<NetworkLink>().Where(c => sites.Any(s => c.IsConnectedTo(s)))];

                // A list that is empty counts as 1. For example, link Zs 3 and 5 with site Zs 4
                // and 7 give max 7, so every raised element gets 8.
                int max = Math.Max(links.Count <= 0 ? 1 : links.Max(c => c.ZIndex),
                                   items.Count <= 0 ? 1 : items.Max(s => s.ZIndexSiteControl));

                foreach (var s in sites)
                {
                    s.ZIndexSiteControl = max + 1;
                    // The configuration site gets the same value as the control, so the stored
                    // layout keeps the new order.
                    s.ConfigurationSite.ZIndex = max + 1;

                    // End points are matched by the site of their leg.
                    List<NetworkLinkPoint1> points1 = [.. configurationControl.canvas.Children.OfType<NetworkLinkPoint1>().Where(points => points.ConfigurationLink.Leg1.Site == s.ConfigurationSite.Site)];

                    List<NetworkLinkPoint2> points2 = [.. configurationControl.canvas.Children.OfType<NetworkLinkPoint2>().Where(points => points.ConfigurationLink.Leg2.Site == s.ConfigurationSite.Site)];

                    foreach (var p1 in points1)
                    {
                        p1.ZIndex = max + 1;
                        // Panel.SetZIndex sets the attached property the canvas uses to order
                        // drawing. Each raised element gets both its property and this call.
                        Panel.SetZIndex(p1, max + 1);
                    }

                    foreach (var p2 in points2)
                    {
                        p2.ZIndex = max + 1;
                        Panel.SetZIndex(p2, max + 1);
                    }

                    Panel.SetZIndex(s, max + 1);
                }

                link.ZIndex = max + 1;
                link.ConfigurationLink.ZIndex = max + 1;
                link.NetworkLinkPoint1.ZIndex = max + 1;
                link.NetworkLinkPoint2.ZIndex = max + 1;

                Panel.SetZIndex(link.NetworkLinkPoint1, max + 1);
                Panel.SetZIndex(link.NetworkLinkPoint2, max + 1);
                // link.ZIndex was just set to max + 1, so the link ends at the same level as its
                // sites.
                Panel.SetZIndex(link, link.ZIndex);

                configurationControl.RefreshLinks();

                // A Z-order change is recorded as a minor edit.
                DialogEdited_Minor = true;

                // The raised link is left selected, with both of its lines stroked pink.
                link.IsSelected = true;
                link.approachLine.Stroke = Brushes.Pink;
                link.exitLine.Stroke = Brushes.Pink;
            }
            else if (e.Parameter is SiteControl site) // move site
            {
                // Only sites already above the moved one count toward its new level.
                List<SiteControl> sitesAbove = [.. configurationControl.canvas.Children.OfType<SiteControl>().Where(s => site.ZIndexSiteControl < s.ZIndexSiteControl)];

                List<NetworkLink> links = [.. configurationControl.canvas.Children.OfType<NetworkLink>()];

                List<NetworkLinkPoint1> points1 = [.. configurationControl.canvas.Children.OfType<NetworkLinkPoint1>().Where(points => points.ConfigurationLink.Leg1.Site == site.ConfigurationSite.Site)];

                List<NetworkLinkPoint2> points2 = [.. configurationControl.canvas.Children.OfType<NetworkLinkPoint2>().Where(points => points.ConfigurationLink.Leg2.Site == site.ConfigurationSite.Site)];

                List<NetworkLink> siteLinks = [.. configurationControl.canvas.Children.OfType<NetworkLink>().Where(l => l.IsConnectedTo(site))];

                // For example, link Zs 2 and 6 with sites above at 4 and 9 give index 9, so the
                // site moves to 10. With no site above it, the top link Z or 1 decides.
                int index = Math.Max(links.Count <= 0 ? 1 : links.Max(c => c.ZIndex),
                                     sitesAbove.Count <= 0 ? 1 : sitesAbove.Max(s => s.ZIndexSiteControl));

                site.ZIndexSiteControl = index + 1;
                site.ConfigurationSite.ZIndex = index + 1;
                Panel.SetZIndex(site, index + 1);

                // End points whose leg sits on the moved site rise with it.
                foreach (var p1 in points1)
                {
                    p1.ZIndex = index + 1;
                    Panel.SetZIndex(p1, index + 1);
                }

                foreach (var p2 in points2)
                {
                    p2.ZIndex = index + 1;
                    Panel.SetZIndex(p2, index + 1);
                }

                foreach (var l in siteLinks)
                {
                    // Min needs at least one site the link joins; with no match it throws
                    // InvalidOperationException. The link drops to the lowest Z of
                    // its end sites so it stays beneath them. The moved site now holds index + 1,
                    // so the other end usually sets the value.
                    int minimum = configurationControl.canvas.Children.OfType<SiteControl>().Where(s => l.IsConnectedTo(s)).Min(s => s.ConfigurationSite.ZIndex);

                    // The configuration link and the control get the same value, so the stored and
                    // drawn orders agree.
                    l.ConfigurationLink.ZIndex = minimum;
                    l.ZIndex = minimum;

                    Panel.SetZIndex(l, l.ZIndex);
                }

                // Raising a site counts as a minor edit as well. Unlike the link branch, no
                // selection or stroke is changed here.
                DialogEdited_Minor = true;
            }
        }
    }
}
