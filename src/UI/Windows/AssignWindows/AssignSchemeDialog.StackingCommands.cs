using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.AssignWindows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignSchemeDialog : MasterAssignBasedDialog
    {
        /// <summary>
        /// Moves the given site behind every other site and link by shifting everything else up
        /// one, then placing the site just below the lowest remaining site or link. Nothing happens
        /// unless at least one site control exists.
        /// </summary>
        private void commandSendToBack_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {

            // Check the Schemes Displayed
            if (configurationControl.canvas.Children.OfType<SiteControl>().Any())
            {
                // Move Site to be sent to the back to the back and refresh junctions

                var site = e.Parameter as SiteControl;
                // The command parameter must be a SiteControl; any other parameter leaves the
                // canvas untouched.
                if (site == null)
                    return;

                // Read from the canvas children, so only items actually on the canvas are
                // reordered.
                var sites = configurationControl.canvas.Children.OfType<SiteControl>()
                    .Where(sc => sc != site)
                    .ToList();

                var links = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .ToList();

                // The site's own start points are excluded so they keep their current order
                // relative to the site.
                var lines1 = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>()
                    .Where(l => l != site.ConfigurationSite.startPoint1)
                    .ToList();

                var lines2 = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>()
                    .Where(l => l != site.ConfigurationSite.startPoint2)
                    .ToList();

                // Increase z-index for all others
                foreach (var sc in sites)
                {
                    // The control's value, the configuration's value and the attached Panel.ZIndex
                    // are kept equal; updating only one would let the saved order and the drawn
                    // order disagree.
                    sc.ZIndexSiteControl += 1;
                    sc.ConfigurationSite.ZIndex += 1;
                    Panel.SetZIndex(sc, sc.ZIndexSiteControl);
                }

                // Links are shifted as well, because the new index is computed against their
                // minimum too.
                foreach (var link in links)
                {
                    link.ZIndex += 1;
                    link.ConfigurationLink.ZIndex += 1;
                    Panel.SetZIndex(link, link.ZIndex);
                }

                foreach (var point in lines1)
                {
                    point.ZIndex += 1;
                    Panel.SetZIndex(point, point.ZIndex);
                }

                foreach (var point in lines2)
                {
                    point.ZIndex += 1;
                    Panel.SetZIndex(point, point.ZIndex);
                }

                // Calculate new minimum z-index to send this site to the back
                int minZIndex = sites.Count > 0 ? sites.Min(s => s.ZIndexSiteControl) : 1;
                // An empty list counts as 1, so a canvas holding only this site places it at 1.
                int minZIndexLinks = links.Count > 0 ? links.Min(c => c.ZIndex) : 1;

                // Ensure the z-index is above 0, if all are at 0 after decrement
                var NewZIndex = Math.Min(minZIndexLinks, minZIndex) <= 1 ? 1 : (Math.Min(minZIndexLinks, minZIndex) - 1);
                // Send the primary site to the back
                site.ZIndexSiteControl = NewZIndex; 
                // Because every other item was raised by one first, the minimum is at least 2
                // whenever the starting indexes were at least 1, giving a free slot below.
                // Example: lowest site at 3, lowest link at 5 become 4 and 6, so the site goes to
                // 3.
                site.ConfigurationSite.ZIndex = NewZIndex;

                Panel.SetZIndex(site, NewZIndex);

                // Refresh the connection to update the link's zindex in the UI endpoint junction
                configurationControl.RefreshSites();
                // RefreshSites runs before RefreshLinks so the links are redrawn against the
                // sites' updated order.
                configurationControl.RefreshLinks();

                // Marks the dialog as changed so the reordering is treated as an edit.
                DialogEdited_Minor = true;
            }
        }
        /// <summary>
        /// Unlike the site version, a parameter that is not a NetworkLink is not guarded, so link
        /// must be non-null when this runs.
        /// </summary>
        private void commandSendLinkToBack_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Check the Links Displayed
            if (configurationControl.canvas.Children.OfType<NetworkLink>().Any())
            {
                var link = e.Parameter as NetworkLink;

                // The own-link exclusion here means link's endpoints stay put while all other
                // endpoints are raised.
                var links = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .Where(c => c != link)
                    .ToList();

                var sites = configurationControl.canvas.Children.OfType<SiteControl>()
                    .ToList();

                var lines1 = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>()
                    .Where(l => l != link.ConfigurationLink.startPoint1)
                    .ToList();

                var lines2 = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>()
                    .Where(l => l != link.ConfigurationLink.startPoint2)
                    .ToList();

                foreach (var s in sites)
                {
                    s.ZIndexSiteControl += 1;
                    s.ConfigurationSite.ZIndex += 1;
                    Panel.SetZIndex(s, s.ZIndexSiteControl);    
                }
                foreach (var l in links)
                {
                    l.ZIndex += 1;
                    l.ConfigurationLink.ZIndex += 1;
                    Panel.SetZIndex(l, l.ZIndex);
                }
                foreach (var l1 in lines1)
                {
                    l1.ZIndex += 1;
                    Panel.SetZIndex(l1, l1.ZIndex);
                }
                foreach (var l2 in lines2)
                {
                    l2.ZIndex += 1;
                    Panel.SetZIndex(l2, l2.ZIndex);
                }

                // Calculate new minimum z-index to send this link to the back
                int minZIndex = links.Count > 0 ? links.Min(c => c.ZIndex) : 1;

                // Ensure the z-index is above 0, if all are at 0 after decrement
                int newZIndex = minZIndex > 1 ? minZIndex - 1 : 1;
                // Send the primary link to the back
                link.ZIndex = newZIndex;
                // Only other links set the floor here; sites are raised but not considered, so a
                // site at a low index can still sit below this link.
                link.ConfigurationLink.ZIndex = newZIndex;
                
                // Keep this in step with link.ZIndex and ConfigurationLink.ZIndex, as with sites.
                Panel.SetZIndex(link, newZIndex);

                // Refresh the connection to update the link's zindex in the UI endpoint junction
                configurationControl.RefreshLinks();

                DialogEdited_Minor = true;
            }
        }
        /// <summary>
        /// Zones are placed below the lowest zone, site or link without shifting anything, so the
        /// result clamps at 1 and can tie with another item when that minimum is already 1 or 2.
        /// </summary>
        private void commandSendZoneToBack_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {

            // Check the Zones Displayed
            if (configurationControl.canvas.Children.OfType<ZoneControl>().Any())
            {
                var zone = e.Parameter as ZoneControl;

                var sites = configurationControl.canvas.Children.OfType<SiteControl>()
                    .ToList();

                var zones = configurationControl.canvas.Children.OfType<ZoneControl>()
                    .Where(sc => sc != zone)
                    .ToList();

                var links = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .ToList();

                // Each empty group counts as 1, which caps the combined minimum at 1 whenever any
                // group is empty.
                int MinimumZIndex1 = zones.Count > 0 ? zones.Min(s => s.ZIndex) : 1;
                int MinimumZIndex2 = sites.Count > 0 ? sites.Min(s => s.ZIndexSiteControl) : 1;
                int MinimumZIndex3 = links.Count > 0 ? links.Min(c => c.ZIndex) : 1;
                int MinimumZIndex = Math.Min(MinimumZIndex1, Math.Min(MinimumZIndex2, MinimumZIndex3));

                // Send the zone to the back
                zone.ZIndex = MinimumZIndex > 1 ? MinimumZIndex - 1 : 1;

                // A zone has no configuration index to update, so only the control and the panel
                // are set.
                Panel.SetZIndex(zone, zone.ZIndex);

                configurationControl.RefreshLinks();
                DialogEdited_Minor = true;
            }
        }
        /// <summary>
        /// Brings a link one above the highest site or other link, then redraws it as selected.
        /// </summary>
        private void commandBringLinkToFront_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Check Whether There Are Schemes or If Multiple Schemes
            if (configurationControl.canvas.Children.OfType<NetworkLink>().Any())
            {
                var link = e.Parameter as NetworkLink;

                var links = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .Where(c => c != link)
                    .ToList();

                var sites = configurationControl.canvas.Children.OfType<SiteControl>()
                   .ToList();

                int maxNewZIndex1 = sites.Count > 0 ? sites.Max(c => c.ZIndexSiteControl) : 1;
                int maxNewZIndex2 = links.Count > 0 ? links.Max(s => s.ZIndex) : 1;

                int maxNewZIndex = Math.Max(maxNewZIndex1, maxNewZIndex2);
                // Send the primary scheme to the forefront
                link.ZIndex = maxNewZIndex + 1;
                link.ConfigurationLink.ZIndex = maxNewZIndex + 1;

                Panel.SetZIndex(link, maxNewZIndex + 1); // Send selected scheme to the forefront

                // Refresh the connection to update the Scheme's zindex in the UI endpoint junction
                configurationControl.RefreshLinks();

                // Return the selected link to correct colour
                link.IsSelected = true;
                // Set after RefreshLinks so the refresh does not overwrite the pink selection
                // stroke.
                link.approachLine.Stroke = Brushes.Pink;
                link.exitLine.Stroke = Brushes.Pink;

                DialogEdited_Minor = true;
            }

        }
        /// <summary>
        /// Zones are compared against the sites, zones and links on the canvas.
        /// </summary>
        private void commandBringZoneToFront_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Check Whether There Are Schemes or If Multiple Schemes
            if (configurationControl.canvas.Children.OfType<ZoneControl>().Any())
            {
                var zone = e.Parameter as ZoneControl;

                var sites = configurationControl.canvas.Children.OfType<SiteControl>().ToList();

                var zones = configurationControl.canvas.Children.OfType<ZoneControl>()
                    .Where(z => z != zone)
                    .ToList();

                var links = configurationControl.canvas.Children.OfType<NetworkLink>()
                    .ToList();

                int maxZIndex1 = zones.Count > 0 ? zones.Max(c => c.ZIndex) : 1;
                int maxZIndex2 = links.Count > 0 ? links.Max(c => c.ZIndex) : 1;
                int maxZIndex3 = sites.Count > 0 ? sites.Max(s => s.ZIndexSiteControl) : 1;

                int maxZIndex = Math.Max(maxZIndex1, Math.Max(maxZIndex2, maxZIndex3));

                // Send the primary scheme to the forefront
                zone.ZIndex = maxZIndex + 1;

                // Only the zone's own index changes; other items keep theirs.
                Panel.SetZIndex(zone, maxZIndex + 1); // Send selected scheme to the forefront
                configurationControl.RefreshLinks();
                DialogEdited_Minor = true;
            }
        }
    }
}
