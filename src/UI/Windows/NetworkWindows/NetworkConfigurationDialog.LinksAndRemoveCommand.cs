/*
 * Reacts to edits and removals in the network configuration dialog. Property changes on
 * configuration items update the edit flags and refresh the geometry of the canvas links. Drag
 * events from site drag sources are passed to the drop container. Remove commands and per-site
 * delete buttons all end in RemoveSiteFromNetwork. RefreshNetworkLinks treats each link's end
 * points as vectors and writes the short-section and perfect-alignment flags to both the canvas
 * link and its matching leg connection.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AlroVex.SI.Data.Network;
using Canvas = System.Windows.Controls.Canvas;
using Point = System.Windows.Point;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkConfigurationDialog.xaml
    /// </summary>
    
    public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        #region Event handlers

        private void NetworkConfiguration_CollectionItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // While Configuration.Initializing is set, the list refresh and edit tracking are
            // skipped, but the links are still recomputed at the end.
            if (!Configuration.Initializing)
            {
                if (e.PropertyName == nameof(NetworkConfigurationSite.IsSelected))
                {
                    listboxNetworkSites.Refresh();
                }
            }

            if (!Configuration.Initializing)
            {
                if (!DialogEdited)
                {
                    // Moving or selecting a site counts only as a minor edit; any other property
                    // marks a full edit. Once DialogEdited is true, this whole branch is skipped.
                    if ((e.PropertyName == nameof(NetworkConfigurationSite.Position)) ||
                        (e.PropertyName == nameof(NetworkConfigurationSite.IsSelected)))
                    {
                        DialogEdited_Minor = true;
                    }
                    else
                    {
                        DialogEdited = true;
                    }

                    // Makes WPF re-query CanExecute, so commands that depend on the edit flags
                    // update straight away.
                    CommandManager.InvalidateRequerySuggested();
                }
            }

            RefreshNetworkLinks();
        }

        private void RefreshNetworkLinks()
        {
            // This is a lazy query over every leg connection of every site. It is enumerated again
            // for each link by FirstOrDefault.
            var legs = Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));

            var ioc = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();

            if (ioc.Any())
            {
                foreach (var link in ioc)
                {
                    // a1 runs from the start exit to the end approach, and b1 and b2 are the exit
                    // offsets at each end. Example: start approach (0,0), start exit (10,0), end
                    // exit (30,0), end approach (40,0) give b1 = b2 = (10,0) and a1 = (30,0).
                    var a1 = link.EndApproach - link.StartExit;
                    var a2 = link.EndExit - link.StartApproach;
                    var b1 = link.StartExit - link.StartApproach;
                    var b2 = link.EndApproach - link.EndExit;

                    // Signed angle in degrees from a1 to b1. The sign is flipped for DriveOnLeft,
                    // so one range test works for both traffic sides.
                    var cross = Vector.AngleBetween(a1, b1) * (Configuration.Network.DriveOnLeft ? -1 : 1);

                    // Matches a canvas link to the leg connection it draws; the link keeps its
                    // flags when none matches.
                    var leg = legs.FirstOrDefault(l => l == link.ConfigurationLink.Connection);

                    // A section is short when both ends have the same offset and the angle lies in
                    // (-180, 0]. In the example above the angle is 0, so the link is flagged
                    // short.
                    if ((b1 == b2) && (cross <= 0) && (cross > -180))
                    {
                        link.IsShortNetworkSection = true;

                        if (leg != null)
                        {
                            leg.IsShortNetworkSection = true;
                        }
                    }
                    else
                    {
                        link.IsShortNetworkSection = false;

                        if (leg != null)
                        {
                            leg.IsShortNetworkSection = false;
                        }
                    }

                    if (leg != null)
                    {
                        // These angles are compared to exactly 90, so only exact right angles
                        // count.
                        var b1b2 = Math.Abs(Vector.AngleBetween(a2, b1));
                        var eb1b2 = Math.Abs(Vector.AngleBetween(link.Start - link.End, b1));

                        var x = link.StartExit - link.StartApproach;
                        var y = link.End - link.Start;

                        // True when the start offset is exactly perpendicular to the Start-to-End
                        // line, because their dot product is zero.
                        var d = ((x.X * y.X) + (x.Y * y.Y)) == 0;

                        leg.IsPerfectlyAligned = ((a1 == a2) && (b1 == b2) && (b1b2 == 90) && (eb1b2 == 90)) && d;
                    }

                }
            }
        }

        private void DragSource_DragStarted(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is DragSource<Site>)
            {
                dropContainer.DragStarted(((DragSource<Site>)e.OriginalSource).DragData);

                e.Handled = true;
            }
        }

        private void DragSource_DragEnded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is DragSource<Site>)
            {
                dropContainer.DragEnded(((DragSource<Site>)e.OriginalSource).DragData);

                e.Handled = true;
            }
        }

        private void Network_RemoveSiteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Site site = null;

            // With exactly one site selected, the target is the site behind the command source,
            // which is a list item or a site control. It is not looked up from the selection.
            if (Configuration.Sites.Where(s => s.IsSelected).Count() == 1)
            {
                if (e.OriginalSource is System.Windows.Controls.ListBoxItem)
                {
                    // Right-click context menu: Remove

                    var i1 = (System.Windows.Controls.ListBoxItem)e.OriginalSource;

                    var c1 = i1.Content as NetworkConfigurationSite;

                    if (c1 != null)
                    {
                        site = c1.Site;
                    }
                }
                else if (e.OriginalSource is SiteControl)
                {
                    // Right-click context menu: Remove

                    var s1 = (SiteControl)e.OriginalSource;

                    site = s1.ConfigurationSite.Site;
                }

                if (site == null)
                {
                    return;
                }

                // SingleOrDefault throws if more than one configuration site wraps the same site.
                var configurationSite = Configuration.Sites.SingleOrDefault(s => s.Site == site);

                if (configurationSite == null)
                {
                    return;
                }

                RemoveSiteFromNetwork(configurationSite);

                return;
            }

            // No selected site means there is nothing to remove.
            if (Configuration.Sites.Where(s => s.IsSelected).Count() <= 1)
            {
                return;
            }

            // Selecting several sites (highlighted in blue) and pressing the [Delete] key

            List<NetworkConfigurationSite> sites = Configuration.Sites.Where(s => s.IsSelected).ToList();

            // The selection is copied to a list first, so the removals do not run inside a live
            // query over Configuration.Sites.
            foreach (var s in sites)
            {
                RemoveSiteFromNetwork(s);
            }
        }

        private void SiteDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a NetworkConfigurationSite, or the cast throws.
            RemoveSiteFromNetwork((NetworkConfigurationSite)((Button)sender).Tag);
        }

        #endregion
    }
}
