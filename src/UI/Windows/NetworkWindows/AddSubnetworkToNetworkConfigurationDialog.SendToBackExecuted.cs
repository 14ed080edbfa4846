/*
 * Handles the send-to-back command on the network configuration canvas, where the command
 * parameter is either a link or a site control. For either kind, the lowest z-index among the
 * other links and sites is found. If that minimum is already 1, every other element is raised by
 * one to free slot 1. The chosen element then takes one below the minimum, never going below 1.
 * Each change is written to the control, to its configuration model where it has one, and to
 * Panel.ZIndex, and then sites and links are refreshed and the dialog is marked as minor-edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;

#nullable enable

namespace AlroVex.SI.UI.Windows.NetworkWindows;

public partial class AddSubnetworkToNetworkConfigurationDialog
{
	#region Private Methods

	private void commandSendToBack_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
	{
		/* ------------------ Links ------------------ */

		if (e.Parameter is NetworkLink link)
		{
			List<SiteControl> sites = configurationControl.canvas
				.Children.OfType<SiteControl>().ToList();
			// The link itself is left out of this list so its own index does not set the floor it
			// has to go under.
			List<NetworkLink> links = configurationControl.canvas
				.Children.OfType<NetworkLink>().Where(c => !Equals(c, link)).ToList();
			List<NetworkLinkPoint1> collection1 = configurationControl.canvas
				.Children.OfType<NetworkLinkPoint1>().ToList();
			List<NetworkLinkPoint2> collection2 = configurationControl.canvas
				.Children.OfType<NetworkLinkPoint2>().ToList();

			// An empty list counts as 1, which forces the shift below. Example: other links at 3
			// and sites at 2 give linkZIndex 2, so the link gets 1 and nothing else moves.
			int siteZIndex = sites.Count > 0 ? sites.Min(s => s.ZIndexSiteControl) : 1;
			int linkZIndex = Math.Min(links.Count > 0 ? links.Min(c => c.ZIndex) : 1, siteZIndex);

			// Lowest layer already taken: move all other elements up
			if (linkZIndex == 1)
			{
				// Controls and their configuration models are raised together so the stored and
				// shown order stay in step; link points are raised too, though they did not count
				// toward the minimum.
				foreach (NetworkLink c in links)
				{
					c.ZIndex++;
					c.ConfigurationLink.ZIndex++;
					Panel.SetZIndex(c, c.ZIndex);
				}

				foreach (SiteControl s in sites)
				{
					s.ZIndexSiteControl++;
					s.ConfigurationSite.ZIndex++;
					Panel.SetZIndex(s, s.ZIndexSiteControl);
				}

				foreach (NetworkLinkPoint1 c in collection1)
				{
					c.ZIndex++;
					Panel.SetZIndex(c, c.ZIndex);
				}

				foreach (NetworkLinkPoint2 c in collection2)
				{
					c.ZIndex++;
					Panel.SetZIndex(c, c.ZIndex);
				}
			}

			// After a shift the other links and sites sit at 2 or above, so 1 is the bottom slot.
			link.ZIndex = linkZIndex > 1 ? linkZIndex - 1 : 1;
			link.ConfigurationLink.ZIndex = linkZIndex > 1 ? linkZIndex - 1 : 1;
			Panel.SetZIndex(link, link.ZIndex);

			configurationControl.RefreshSites();
			configurationControl.RefreshLinks();

			DialogEdited_Minor = true;

			// The link stays selected and both of its lines get the pink stroke after the reorder.
			link.IsSelected = true;
			link.approachLine.Stroke = Brushes.Pink;
			link.exitLine.Stroke = Brushes.Pink;

			// Returning ends the handler here, so the site branch is not reached.
			return;
		}

		/* ------------------ Sites ------------------ */

		if (e.Parameter is SiteControl site)
		{
			List<SiteControl> sites = configurationControl.canvas
				.Children.OfType<SiteControl>().Where(s => !Equals(s, site)).ToList();
			List<NetworkLink> links = configurationControl.canvas
				.Children.OfType<NetworkLink>().ToList();
			// Link points are split by whether their leg's site is this site: points at other
			// sites are raised with everything else, while points attached to this site follow it
			// to the bottom.
			List<NetworkLinkPoint1> collection1 = configurationControl.canvas
				.Children.OfType<NetworkLinkPoint1>().Where(c => !Equals(c.ConfigurationLink.Leg1.Site, site.ConfigurationSite.Site)).ToList();
			List<NetworkLinkPoint2> collection2 = configurationControl.canvas
				.Children.OfType<NetworkLinkPoint2>().Where(c => !Equals(c.ConfigurationLink.Leg2.Site, site.ConfigurationSite.Site)).ToList();
			List<NetworkLinkPoint1> collection3 = configurationControl.canvas
				.Children.OfType<NetworkLinkPoint1>().Where(c => Equals(c.ConfigurationLink.Leg1.Site, site.ConfigurationSite.Site)).ToList();
			List<NetworkLinkPoint2> collection4 = configurationControl.canvas
				.Children.OfType<NetworkLinkPoint2>().Where(c => Equals(c.ConfigurationLink.Leg2.Site, site.ConfigurationSite.Site)).ToList();

			int siteZIndex = sites.Count > 0 ? sites.Min(s => s.ZIndexSiteControl) : 1;
			int linkZIndex = Math.Min(links.Count > 0 ? links.Min(c => c.ZIndex) : 1, siteZIndex);

			// Lowest layer already taken: move all other elements up
			if (linkZIndex == 1)
			{
				foreach (NetworkLink c in links)
				{
					c.ZIndex++;
					c.ConfigurationLink.ZIndex++;
					Panel.SetZIndex(c, c.ZIndex);
				}

				foreach (SiteControl s in sites)
				{
					s.ZIndexSiteControl++;
					s.ConfigurationSite.ZIndex++;
					Panel.SetZIndex(s, s.ZIndexSiteControl);
				}

				foreach (NetworkLinkPoint1 c in collection1)
				{
					c.ZIndex++;
					Panel.SetZIndex(c, c.ZIndex);
				}

				foreach (NetworkLinkPoint2 c in collection2)
				{
					c.ZIndex++;
					Panel.SetZIndex(c, c.ZIndex);
				}
			}

			// Link points of the site go to the bottom together with it
			foreach (NetworkLinkPoint1 c in collection3)
			{
				c.ZIndex = linkZIndex > 1 ? linkZIndex - 1 : 1;
				Panel.SetZIndex(c, c.ZIndex);
			}

			foreach (NetworkLinkPoint2 c in collection4)
			{
				c.ZIndex = linkZIndex > 1 ? linkZIndex - 1 : 1;
				Panel.SetZIndex(c, c.ZIndex);
			}

			// The site takes the same bottom slot as its own link points, in both the control and
			// its configuration model.
			site.ZIndexSiteControl = linkZIndex > 1 ? linkZIndex - 1 : 1;
			site.ConfigurationSite.ZIndex = linkZIndex > 1 ? linkZIndex - 1 : 1;
			Panel.SetZIndex(site, site.ZIndexSiteControl);

			configurationControl.RefreshSites();
			configurationControl.RefreshLinks();

			DialogEdited_Minor = true;
		}
	}

	#endregion Private Methods
}
