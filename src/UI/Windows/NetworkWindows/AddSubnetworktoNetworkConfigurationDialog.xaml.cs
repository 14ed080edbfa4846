/*
 * Marks each network link drawn on the configuration canvas as a short section and as perfectly
 * aligned, passes network drag start and end events to the drop container, and handles drops onto
 * the configuration control. Such a drop, when merged mode is available and merge mode is not
 * already on, saves pending changes and then turns on network selection and merge mode. If
 * showWarningMessage returns false, the drop is stopped instead.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
	/// <summary>
	/// Interaction logic for AddSubnetworktoNetworkConfigurationDialog.xaml
	/// </summary>
	public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
	{
		private void RefreshNetworkLinks()
		{
			// The query is lazy, so it is re-evaluated for every link's lookup below.
			var legConnections = Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));

			var networkLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();

			if(!networkLinks.Any())
				return;

			foreach(var link in networkLinks)
			{
				var a = link.EndApproach - link.StartExit;
				var b = link.EndExit - link.StartApproach;
				var e = link.StartExit - link.StartApproach;
				var d = link.EndApproach - link.EndExit;

				// Flipping the sign for left-hand driving lets the same angle range apply to both
				// driving sides.
				double angle = Vector.AngleBetween(a, e) * (Configuration.Network.DriveOnLeft ? -1 : 1);
				var linkItem = legConnections.FirstOrDefault(l => l == link.ConfigurationLink.Connection);

				// A link is short only when the start and end exit-to-approach vectors match and
				// the angle lies in (-180, 0]; e.g. e == d with angle -90 gives true.
				if(e != d || angle > 0 || angle <= -180)
				{
					link.IsShortNetworkSection = false;

					if(linkItem != null)
						linkItem.IsShortNetworkSection = false;
				}
				else
				{
					link.IsShortNetworkSection = true;

					if(linkItem != null)
						linkItem.IsShortNetworkSection = true;
				}

				if(linkItem == null)
					continue;
				
				double ea = System.Math.Abs(Vector.AngleBetween(b, e));
				double da = System.Math.Abs(Vector.AngleBetween(link.Start - link.End, e));
				var ea1 = link.StartExit - link.StartApproach;
				var da1 = link.End - link.Start;
				// A zero dot product means the vectors are perpendicular; the comparisons here are
				// exact, with no tolerance.
				bool isPerpendicular = ((ea1.X * da1.X) + (ea1.Y * da1.Y)) == 0;
				linkItem.IsPerfectlyAligned = ((a == b) && (e == d) && (ea == 90) && (da == 90) && isPerpendicular);
			}
		}

		private void DragSource_DragStarted(object sender, RoutedEventArgs e)
		{
			if(e.OriginalSource is DragSource<SI.Data.Network>)
			{
				dropContainer.DragStarted(((DragSource<SI.Data.Network>)e.OriginalSource).DragData);
				e.Handled = true;
			}
		}

		private void DragSource_DragEnded(object sender, RoutedEventArgs e)
		{
			if(e.OriginalSource is DragSource<SI.Data.Network>)
			{
				dropContainer.DragEnded(((DragSource<SI.Data.Network>)e.OriginalSource).DragData);
				e.Handled = true;
			}
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DragSource_Drop(object sender, RoutedEventArgs e)
		{
			// Only drops whose source is the configuration control start merging.
			if(e.Source == configurationControl && HasNetworksMergedMode)
			{
				if (Configuration.IsMergeNetworksMode)
					return;

				if (!showWarningMessage())
				{
					e.Handled = true;
					return;
				}
				SaveChanges(true);
				configurationControl.IsNetworkSelectionMode = true;
				Configuration.IsMergeNetworksMode = true;
				// Leaving the event unhandled lets it keep routing after merge mode is entered.
				e.Handled = false;
			}
		}

		public void SaveChanges(bool isChangeMode)
		{
			Configuration.SaveChanges();
			resetZIndexes(null);
			InitiateNetworkSiteData(Configuration.Network, true);
			Configuration.ModifyCoordinationOption();

			base.DoAcceptChanges();

			// Only change mode resets the new-site and new-link lists.
			if (isChangeMode)
			{
				configurationControl.NewAddedSites = new List<NetworkConfigurationSite>();
				configurationControl.NewAddedLinks = new List<NetworkConfigurationLink>();
			}
		}
	}
}
